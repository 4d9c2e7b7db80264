/*
 * Represents one level marker on the map, with inspector data such as number, season, required
 * levels and animal directions, plus grid cells that Cursor assigns. LevelsLoader raycasts the
 * pointer and calls the press, release and hover handlers. Press (on mobile) and hover (on
 * desktop) only move the Cursor selection without panning. Release enters the level when it is
 * unlocked or developer access is on. In the editor, edits re-render the digit sprites through
 * LevelsLoader.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(BoxCollider))]
public class LevelButton : MonoBehaviour
{
    public int levelNumber;
    public Season season;
    public int[] levelsRequired;
    public Vector2 onesOffset;
    public Vector2 tensOffset;

    private GameObject ones;
    private GameObject tens;
    /// <summary>
    /// Written by Cursor.CreateGrid; meaningless until Cursor's Start has run.
    /// </summary>
    public int grid_x;
    public int grid_y;

    // Animal Direction
    public AnimalDirection[] animalDirections;

    private Cursor cursor;

    bool isMobile;
    void Start()
    {
        cursor = GameObject.FindObjectOfType<Cursor>();
        // Uses Application.isMobilePlatform, not DeviceChange.device, so the two device tests can
        // disagree.
        isMobile = Application.isMobilePlatform;
    }
    public void ClickButtonUp()
    {

        if (!IsInetarctable())
            return;
            
        // A release that ends a camera drag is not treated as a click.
        if (CameraMovement.isDragging)
            return;

        if (!FieldsData.instance.IsLevelUnlocked(levelNumber) && !Cursor.developerAccess)
            return;

        PlayPoppingAnimation();
        EventsHandler.Invoke_cbLevelButtonClicked(this);
    }
    public void ClickButtonDown()
    {
        if (!IsInetarctable())
            return;
            
        // Only do this on mobile
        if (!isMobile)
            return;

        cursor.SetSelectedButton(this, false);
    }
    public void HoverOverButton()
    {
        if (!IsInetarctable())
            return;

        // Do not do this on mobile
        if (isMobile || !Cursor.mouseMoved)
            return;

        cursor.SetSelectedButton(this, false);
    }

    private void OnValidate() 
    {
        // Digits are refreshed only on edit-time inspector changes; in play mode LevelsLoader sets
        // them.
        if(Application.isPlaying) return;

        UpdateNumbers();
    }

    public void UpdateNumbers()
    {
        LevelsLoader levelsLoader = GameObject.FindObjectOfType<LevelsLoader>();
        if (levelsLoader == null) return;

        levelsLoader.AttachNumbersToButton_Editor(this);
    }

    /// <summary>
    /// If the button does not have cleared or open-clear state yet, switches them to that state
    /// </summary>
    public void PlayPoppingAnimation()
    {
        Animator anim = GetComponent<Animator>();

        if (anim != null)
        {
            // Returns while LevelsLoader's unlock or clear transition is playing, so the pop does
            // not cut it short.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Locked_Unlocked") ||
                anim.GetCurrentAnimatorStateInfo(0).IsName("Unlocked_Clear")
            )
                return;

            if (FieldsData.playerData.IsLevelCleared(levelNumber))
            {
                GetComponent<Animator>().Play("ClearEnter");
            }
            else
            {
                GetComponent<Animator>().Play("UnlockedEnter");
            }
        }
    }

    public void PlaySound(SoundController.SFX_Type type)
    {
        SoundController.instance.PlaySound(type, true);
    }

    bool IsInetarctable()
    {
        return !( // Button doesn't work if ...
            (UnityEngine.EventSystems.EventSystem.current != null &&  // an event system exists and
            UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) ||  // the cursor is over a UI element,
            HUD.hudMode == HUD.HUDMode.Pause || // or the game is paused,
            HUD.hudMode == HUD.HUDMode.Settings ||
            HUD.hudMode == HUD.HUDMode.Instructions ||
            !GameController.keysActive);
    }
}
