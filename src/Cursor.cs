/*
 * Keeps one selected level button on the level-select map, with a cursor object placed on it.
 * Desktop direction keys move the selection, and clicks or hovers arrive through
 * SetSelectedButton. At Start, the buttons found in the scene are packed into a gap-free grid by
 * ranking their rounded world positions, the selection is restored from player data, and the main
 * camera snaps horizontally to it. Every selection change saves the level number, moves the
 * cursor, optionally pans the camera and raises a cursor-moved event. Update records whether the
 * mouse moved this frame so that hover selection can ignore a still pointer.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cursor : MonoBehaviour
{
    public GameObject cursorPrefab;

    private GameObject cursor;
    private LevelButton selected;
    private Vector3 lastMousePos;

    /// <summary>
    /// Read by LevelButton as well: when set, locked levels can be entered.
    /// </summary>
    public static bool developerAccess = false;
    /// <summary>
    /// Refreshed every frame in Update and true only on a frame where the pointer position changed.
    /// </summary>
    public static bool mouseMoved = false;


    /// <summary>
    /// Indexed [column, row], where each index is the rank of a button's rounded x or y among all
    /// distinct values; cells with no button stay null.
    /// </summary>
    private LevelButton[,] buttonsGrid;
    private CameraMovement CM;

    void Start()
    {
        // Keyboard events are only used on desktop; OnDestroy removes them under the same device
        // check.
        if (DeviceChange.device == Device.Desktop)
        {
            EventsHandler.cbMoveToDirectionRequested += MoveCursor;
            EventsHandler.cbSpacePressed += EnterLevel;
        }

        CM = GameObject.FindObjectOfType<CameraMovement>();
        // CreateGrid must run before selected is read, because it is the step that assigns it.
        buttonsGrid = CreateGrid();
        cursor = CreateCursor();
        Vector3 pos = selected.gameObject.transform.position;
        if (DeviceChange.device != Device.Desktop)
        {
            // On other devices the cursor stays hidden, but its position still follows the
            // selection.
            cursor.SetActive(false);
        }

        Transform camTrans = Camera.main.transform;
        // The camera keeps its own z and takes y = 0, so only its x jumps to the selected button,
        // before MoveCursorObject asks CameraMovement to move as well.
        pos.y = 0f;
        pos.z = camTrans.position.z;
        camTrans.position = pos;

        MoveCursorObject();
    }
    void OnDestroy()
    {
        if (DeviceChange.device == Device.Desktop)
        {
            EventsHandler.cbMoveToDirectionRequested -= MoveCursor;
            EventsHandler.cbSpacePressed -= EnterLevel;
        }
    }
    void Update()
    {
        if (Input.mousePosition != lastMousePos)
        {
            mouseMoved = true;
        }
        else
        {
            mouseMoved = false;
        }
        lastMousePos = Input.mousePosition;
    }

    #region Initialization
    GameObject CreateCursor()
    {
        GameObject inst;

        inst = GameObject.Instantiate(cursorPrefab);

        return inst;
    }

    /// <summary>
    /// Creates the level selecting grid upon start
    /// </summary>
    LevelButton[,] CreateGrid()
    {
        // Example: buttons at x 0, 2, 5 and y 0, 3 give columns 0..2 and rows 0..1, so a button at
        // (5, 0) lands in cell (2, 0). Buttons rounding to the same point share a cell, and the
        // later one found overwrites it.
        LevelButton[] buttons = GameObject.FindObjectsOfType<LevelButton>();

        List<int> x = new List<int>();
        List<int> y = new List<int>();

        foreach (LevelButton but in buttons)
        {
            int but_x = Mathf.RoundToInt(but.gameObject.transform.position.x);
            int but_y = Mathf.RoundToInt(but.gameObject.transform.position.y);

            if (!x.Contains(but_x))
            {
                x.Add(but_x);
            }

            if (!y.Contains(but_y))
            {
                y.Add(but_y);
            }
        }

        x.Sort();
        y.Sort();

        LevelButton[,] btnsGrid = new LevelButton[x.Count, y.Count];

        foreach (LevelButton but in buttons)
        {
            int but_x = Mathf.RoundToInt(but.gameObject.transform.position.x);
            int but_y = Mathf.RoundToInt(but.gameObject.transform.position.y);

            but.grid_x = x.IndexOf(but_x);
            but.grid_y = y.IndexOf(but_y);

            btnsGrid[but.grid_x, but.grid_y] = but;

            // Restores the saved selection; if several buttons match, the last one found wins.
            if (FieldsData.playerData != null && but.levelNumber == FieldsData.playerData.lastButtonNumber)
            {
                selected = but;
            }
        }

        if (selected == null)
        {
            // The fallback relies on at least one button existing; with none, indexing buttons[0]
            // throws.
            selected = buttons[0];
        }

        return btnsGrid;
    }
    #endregion

    /// <summary>
    /// Moves the cursor to a LevelButton in given dir
    /// </summary>
    public void MoveCursor(Direction dir)
    {
        // Keys are ignored unless they are active and the HUD is in Normal or Hidden mode.
        if (!GameController.keysActive ||
            (HUD.hudMode != HUD.HUDMode.Normal && HUD.hudMode != HUD.HUDMode.Hidden)
        )    
            return;

        // Any direction not in the switch, such as teleport, leaves both offsets at zero, so the
        // target is the current button and nothing changes.
        int add_x = 0;
        int add_y = 0;

        switch (dir)
        {
            case Direction.left:
                add_x = -1;
                break;
            case Direction.right:
                add_x = 1;
                break;
            case Direction.down:
                add_y = -1;
                break;
            case Direction.up:
                add_y = 1;
                break;
        }

        int tryX = selected.grid_x + add_x;
        int tryY = selected.grid_y + add_y;

        // Moves off the grid are dropped. A move into an empty cell passes null, which
        // SetSelectedButton also ignores, so the cursor never jumps over gaps.
        if (tryX >= buttonsGrid.GetLength(0) || tryX < 0 || tryY >= buttonsGrid.GetLength(1) || tryY < 0)
            return;

        LevelButton newSelected = buttonsGrid[tryX, tryY];
        SetSelectedButton(newSelected);
    }

    /// <summary>
    /// Jump directly to a specified button
    /// </summary>
    public void SetSelectedButton(LevelButton button, bool moveCamera = true)
    {
        // Re-selecting the current button raises no event.
        if (button == null || selected == button)
            return;

        selected = button;

        MoveCursorObject(moveCamera);
        EventsHandler.Invoke_Empty_Callback(EventsHandler.cbCursorMoved);
    }

    /// <summary>
    /// Moves cursor object to match Selected button
    /// </summary>
    void MoveCursorObject(bool moveCamera = true)
    {
        // Saving here is what lets the next Start restore the same button.
        if (FieldsData.playerData != null)
            FieldsData.playerData.lastButtonNumber = selected.levelNumber;

        Vector3 newPosition;
        Vector3 targetPos = selected.gameObject.transform.position;
        cursor.transform.position = targetPos;
        newPosition = targetPos;

        if (moveCamera)
        {
            // Pointer input passes false, so the view does not pan under the user's finger or
            // mouse.
            CM.MoveCamera(newPosition);
        }
    }

    public void EnterLevel(HUD.HUDMode hudMode)
    {
        // Uses the HUD mode delivered with the space-pressed event instead of reading HUD.hudMode.
        if (!GameController.keysActive ||
            (hudMode != HUD.HUDMode.Normal && hudMode != HUD.HUDMode.Hidden)
        )    
            return;

        if (!FieldsData.instance.IsLevelUnlocked(selected.levelNumber) && !developerAccess)
            return;

        selected.PlayPoppingAnimation();
        // LevelsLoader subscribes to this event to load the selected field.
        EventsHandler.Invoke_cbLevelButtonClicked(selected);
    }
}
