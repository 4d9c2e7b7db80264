using System;

/// <summary>
/// The game's callbacks and flags, shared by every scene. Fields, not events, so a listener list
/// can be cleared by setting it to null.
/// </summary>
public static class EventsHandler
{
    public static Action cbLevelFinished;
    public static Action cb_HUD_UndoPressed;
    public static Action cbCursorMoved;
    public static Action<Orientation> cbOrientationChanged;
    public static Action<Direction> cbMoveToDirectionRequested;
    public static Action<HUD.HUDMode> cbSpacePressed;
    public static Action<LevelButton> cbLevelButtonClicked;
    public static Action<PlayerData> cbPlayerDataUpdated;

    public static bool gamePaused;
    public static bool clearProcessUnderway;
    public static bool deathProcessUnderway;

    public static void Invoke_Empty_Callback(Action callback)
    {
        if (callback != null)
            callback();
    }

    public static void Invoke_cbLevelButtonClicked(LevelButton levelButton)
    {
        if (cbLevelButtonClicked != null)
            cbLevelButtonClicked(levelButton);
    }

    /// <summary>
    /// Only the flag changes; time keeps running, since the instructions wait on WaitForSeconds
    /// while the game is paused.
    /// </summary>
    public static void PauseGame(bool pause)
    {
        gamePaused = pause;
    }
}
