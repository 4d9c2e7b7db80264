/*
 * Each frame while GameController.keysActive is true, reads the arrow keys, Space, Z and, on
 * mobile, swipes, and passes them on through EventsHandler callbacks. Undo also calls
 * GameController directly. The first instance is kept across scenes and any later one is
 * destroyed.
 */
using UnityEngine;

/// <summary>
/// Turns keys and swipes into the game's requests. Kept across scenes.
/// </summary>
public class InputController : MonoBehaviour
{
    // How far, in pixels, a press must travel before its release counts as a swipe.
    public float minSwipeDistance = 100f;

    /// <summary>
    /// Set when the press starts and read when it is released.
    /// </summary>
    Vector3 swipeStart;

    public static InputController instance = null;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        if (!GameController.keysActive)
            return;

        // Each arrow key is checked separately, so two arrows going down in the same frame request
        // two moves.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
            RequestMove(Direction.left);
        if (Input.GetKeyDown(KeyCode.RightArrow))
            RequestMove(Direction.right);
        if (Input.GetKeyDown(KeyCode.UpArrow))
            RequestMove(Direction.up);
        if (Input.GetKeyDown(KeyCode.DownArrow))
            RequestMove(Direction.down);

        // The listener receives the HUD mode that is current at the press.
        if (Input.GetKeyDown(KeyCode.Space) && EventsHandler.cbSpacePressed != null)
            EventsHandler.cbSpacePressed(HUD.hudMode);

        if (Input.GetKeyDown(KeyCode.Z))
        {
            EventsHandler.Invoke_Empty_Callback(EventsHandler.cb_HUD_UndoPressed);
            // Z raises the undo callback and then undoes directly, with the mode check in
            // UndoPressed.
            UndoPressed(HUD.hudMode);
        }

        if (Application.isMobilePlatform)
            CheckSwipe();
    }

    /// <summary>
    /// A swipe goes the way of its longer side.
    /// </summary>
    void CheckSwipe()
    {
        if (Input.GetMouseButtonDown(0))
            swipeStart = Input.mousePosition;

        if (Input.GetMouseButtonUp(0))
        {
            Vector3 swipe = Input.mousePosition - swipeStart;
            // A release at (120, -40) from the start has a length of about 126, which passes 100.
            // Since |120| > |40|, it requests right. When |x| and |y| are equal, the swipe counts
            // as vertical.
            if (swipe.magnitude < minSwipeDistance)
                return;
            if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
                RequestMove(swipe.x > 0 ? Direction.right : Direction.left);
            else
                RequestMove(swipe.y > 0 ? Direction.up : Direction.down);
        }
    }

    void RequestMove(Direction dir)
    {
        if (EventsHandler.cbMoveToDirectionRequested != null)
            EventsHandler.cbMoveToDirectionRequested(dir);
    }

    public void UndoPressed(HUD.HUDMode mode)
    {
        // Undo only happens in Normal HUD mode and while a level's GameController exists.
        if (mode == HUD.HUDMode.Normal && GameController.instance != null)
            GameController.instance.Undo();
    }
}
