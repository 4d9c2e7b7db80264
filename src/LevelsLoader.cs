/*
 * Sets up the level-select map. It copies each button's data into the matching FieldsData field,
 * puts every button in its idle animation with digit sprites, then plays clear and unlock pops one
 * at a time for levels whose pop is not yet recorded in player data. It also handles pointer input
 * each frame by raycasting against every button collider and forwarding press, release and hover
 * to the button. levelsButtonList and buttonColliders are filled in the same order, so index i in
 * one matches index i in the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimalDirection
{
    /// <summary>
    /// Copied into field data through LevelButton.animalDirections.
    /// </summary>
    public Vector2 coords;
    public bool faceRight = true;
}

public class LevelsLoader : MonoBehaviour
{
    public Sprite[] numberSprites_Locked;
    public Sprite[] numberSprites_Open;
    public Sprite[] numberSprites_Cleared;
    List<LevelButton> levelsButtonList;
    List<Collider> buttonColliders;

    Plane plane = new Plane(new Vector3(0, 1, 0), new Vector3(1, 0, 0), new Vector3(-1, 0, 0)); // We plane straight horizontal 

    void Awake()
    {
        cam = Camera.main;
    }

    Camera cam;

    IEnumerator Start()
    {
        NavigationController.DisableEventSystem(false);

        // Subscribe: when a level button has been clicked, load the level
        EventsHandler.cbLevelButtonClicked += (LevelButton lb) =>
        FieldsData.instance.LoadField(lb.levelNumber);

        buttonColliders = new List<Collider>();
        levelsButtonList = new List<LevelButton>(GameObject.FindObjectsOfType<LevelButton>());

        // Gather data about all levels
        // This information is still important for the level selecting
        // grid, because visually it does not match the index of level,
        // but the grid can be pictured like there were no gaps
        foreach (LevelButton but in levelsButtonList)
        {
            // Keeps colliders in the same order as levelsButtonList, which the raycast loops rely
            // on.
            buttonColliders.Add(but.GetComponent<Collider>());
        }

        Debug.Log(levelsButtonList.Count + " " + buttonColliders.Count);

        foreach (LevelButton but in levelsButtonList)
        {
            // Buttons whose level number is not below the field count are skipped. The new lists
            // copy the button arrays, so field data never shares them.
            if (FieldsData.instance.fieldList.Count > but.levelNumber)
            {
                var field = FieldsData.instance.fieldList[but.levelNumber];
                field.season = but.season;
                field.requiredLevels = new List<int>(but.levelsRequired);
                field.animalDirections = new List<AnimalDirection>(but.animalDirections);
            }
        }

        foreach (LevelButton but in levelsButtonList)
        {
            // Every button gets its settled state before any pop animation starts.
            SetButtonBaseState(but);
        }
        // Disable the level selecting grid until animation is done
        NavigationController.DisableEventSystem(true);

        // Lil delay, before play
        yield return new WaitForSeconds(0.75f);
        NavigationController.DisableEventSystem(true);
        // Unlock effect for levels that were just cleared
        foreach (LevelButton btn in levelsButtonList)
        {
            // All clear pops run before any unlock pop. Each animating button adds a 0.5 s wait,
            // buttons that do not animate add none, and order follows the find order.
            bool isAnimating = SetButtonAnimation_Clear(btn);

            if (isAnimating)
                yield return new WaitForSeconds(0.5f);
        }

        foreach (LevelButton btn in levelsButtonList)
        {
            bool isAnimating = SetButtonAnimation_Unlock(btn);

            if (isAnimating)
                yield return new WaitForSeconds(0.5f);
        }
    }

    private void OnDestroy()
    {
        EventsHandler.cbLevelButtonClicked = null;
    }

    /// <summary>
    /// Switches button to idle animation state
    /// </summary>
    public void SetButtonBaseState(LevelButton levelButton)
    {
        Animator anim = levelButton.GetComponent<Animator>();
        Sprite[] atlas = numberSprites_Locked;
        // Without an Animator or player data, the button keeps the locked digit sprites and its
        // animation is left alone.
        if (anim != null && FieldsData.playerData != null)
        {
            // Clear is shown only once its pop is recorded. A level cleared since the last visit
            // falls through to Unlocked or Locked here, and SetButtonAnimation_Clear later plays
            // its transition.
            if (FieldsData.playerData.IsLevelCleared(levelButton.levelNumber) &&
                FieldsData.playerData.levels_Popped_Clear.Contains(levelButton.levelNumber) // Cleared levels
            )
            {
                atlas = numberSprites_Cleared;
                anim.Play("Clear");
            }
            else if (FieldsData.instance.IsLevelUnlocked(levelButton.levelNumber) &&
                FieldsData.playerData.levels_Popped_Open.Contains(levelButton.levelNumber) // Open levels
            )
            {
                atlas = numberSprites_Open;
                anim.Play("Unlocked");
            }
            else // Not reached levels
            {
                anim.Play("Locked");
                atlas = numberSprites_Locked;
            }
        }

        // Buttons without a "Ones" child skip digits; those with one are also expected to have
        // "Tens".
        if (levelButton.transform.Find("Ones") == null)
            return;

        // Level numbers are zero-based but shown from 1. Example: levelNumber 11 shows 12, so ones
        // is 2 and tens is 1; levelNumber 8 shows 9, so tens is 0 and is hidden. Each digit
        // indexes the atlas.
        int ones = (levelButton.levelNumber + 1) % 10;
        int tens = Mathf.FloorToInt((levelButton.levelNumber + 1) / 10);
        SpriteRenderer ren_ones = levelButton.transform.Find("Ones").GetComponent<SpriteRenderer>();
        SpriteRenderer ren_tens = levelButton.transform.Find("Tens").GetComponent<SpriteRenderer>();

        ren_ones.sprite = atlas[ones];
        ren_ones.transform.localPosition = new Vector2(0, 0.03f) + levelButton.onesOffset;
        // With two digits, ones moves 0.25 right and tens sits 0.25 left; a single digit stays
        // centred.
        if (tens != 0)
        {
            ren_tens.sprite = atlas[tens];
            ren_tens.transform.localPosition = new Vector2(-0.25f, 0.03f) + levelButton.tensOffset;
            ren_ones.transform.localPosition = new Vector2(0.25f, 0.03f) + levelButton.onesOffset;
        }
        else
        {
            ren_tens.sprite = null;
        }
    }

    /// <summary>
    /// Switches recently cleared button to Opend_Clear animation state
    /// </summary>
    public bool SetButtonAnimation_Clear(LevelButton levelButton)
    {
        Animator anim = levelButton.GetComponent<Animator>();

        if (anim == null || FieldsData.playerData == null)
            return false;

        if (FieldsData.playerData.IsLevelCleared(levelButton.levelNumber) &&
            !FieldsData.playerData.levels_Popped_Clear.Contains(levelButton.levelNumber) // Cleared levels
        )
        {
            anim.Play("Unlocked_Clear");
            // After 0.416 s into the transition, the digits switch to the atlas for the new state.
            StartCoroutine(UpdateNumbers(anim));
            SoundController.instance.PlaySound(SoundController.SFX_Type.ButtonClear, false);

            FieldsData.playerData.PopLevelClear(levelButton.levelNumber);
            // Recording the open pop too keeps the unlock pass from animating this button again.
            FieldsData.playerData.PopLevelOpen(levelButton.levelNumber);

            return true;
        }

        return false;
    }

    IEnumerator UpdateNumbers(Animator anim)
    {
        yield return new WaitForSeconds(0.416f);
        // Goes through LevelButton.UpdateNumbers, which finds a LevelsLoader and calls
        // AttachNumbersToButton_Editor.
        anim.GetComponent<LevelButton>().UpdateNumbers();
    }

    /// <summary>
    /// Switches recently unlocked button to Openend animation state
    /// </summary>
    public bool SetButtonAnimation_Unlock(LevelButton levelButton)
    {
        Animator anim = levelButton.GetComponent<Animator>();

        if (anim == null || FieldsData.playerData == null)
            return false;

        if (FieldsData.instance.IsLevelUnlocked(levelButton.levelNumber) &&
            !FieldsData.playerData.levels_Popped_Open.Contains(levelButton.levelNumber)
        )
        {
            anim.Play("Locked_Unlocked");
            StartCoroutine(UpdateNumbers(anim));
            SoundController.instance.PlaySound(SoundController.SFX_Type.ButtonUnlock, false);

            FieldsData.playerData.PopLevelOpen(levelButton.levelNumber);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike SetButtonBaseState, this picks the atlas from cleared and unlocked state alone,
    /// ignoring the popped lists, so it shows the final state.
    /// </summary>
    public void AttachNumbersToButton_Editor(LevelButton levelButton)
    {
        if (levelButton.transform.Find("Ones") == null)
            return;

        Sprite[] atlas = numberSprites_Locked;
        if (FieldsData.playerData != null)
        {
            if (FieldsData.playerData.IsLevelCleared(levelButton.levelNumber))
            {
                atlas = numberSprites_Cleared;
            }
            else if (FieldsData.instance.IsLevelUnlocked(levelButton.levelNumber))
            {
                atlas = numberSprites_Open;
            }
            else // Not reached levels
            {
                atlas = numberSprites_Locked;
            }
        }

        int ones = (levelButton.levelNumber + 1) % 10;
        int tens = Mathf.FloorToInt((levelButton.levelNumber + 1) / 10);
        SpriteRenderer ren_ones = levelButton.transform.Find("Ones").GetComponent<SpriteRenderer>();
        SpriteRenderer ren_tens = levelButton.transform.Find("Tens").GetComponent<SpriteRenderer>();

        ren_ones.sprite = atlas[ones];
        ren_ones.transform.localPosition = new Vector2(0, 0.03f) + levelButton.onesOffset;
        if (tens != 0)
        {
            ren_tens.sprite = atlas[tens];
            ren_tens.transform.localPosition = new Vector2(-0.25f, 0.03f) + levelButton.tensOffset;
            ren_ones.transform.localPosition = new Vector2(0.25f, 0.03f) + levelButton.onesOffset;
        }
        else
        {
            ren_tens.sprite = null;
        }
    }

    void Update()
    {
        // Does nothing until Awake and Start have filled the camera and both lists.
        if (cam == null || buttonColliders == null || levelsButtonList == null)
            return;

        // Check if one of the level buttons was clicked
        CheckButtonUp();
        CheckButtonDown();

        // If desktop, let user hover over button
        if (DeviceChange.device == Device.Desktop)
        {
            CheckButtonHover();
        }
    }

    void CheckButtonDown()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            for (int i = 0; i < buttonColliders.Count; i++)
            {
                Collider col = buttonColliders[i];
                // The first collider hit in list order takes the press, and it is remembered; a
                // press that hits nothing clears the memory.
                if (col.Raycast(ray, out hit, 100f))
                {
                    levelsButtonList[i].ClickButtonDown();
                    lastButtonClicked = col;
                    return;
                }
            }
            lastButtonClicked = null;
        }
    }

    void CheckButtonHover()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        for (int i = 0; i < buttonColliders.Count; i++)
        {
            Collider col = buttonColliders[i];
            if (col.Raycast(ray, out hit, 100f))
            {
                levelsButtonList[i].HoverOverButton();
                return;
            }
        }
    }

    Collider lastButtonClicked;
    /// <summary>
    /// A click counts only when release and press hit the same collider, so sliding off a button
    /// before letting go cancels it.
    /// </summary>
    void CheckButtonUp()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            for (int i = 0; i < buttonColliders.Count; i++)
            {
                Collider col = buttonColliders[i];
                if (col.Raycast(ray, out hit, 100f))
                {
                    if (col == lastButtonClicked)
                        levelsButtonList[i].ClickButtonUp();
                }
            }
        }
    }
}
