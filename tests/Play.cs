using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as host/ does, with a fresh data folder, and drives it with the player loop's
/// commands. The game's static state outlives a start, so it is put back as a new process has it.
/// Any exception the engine logs fails the test.
/// </summary>
static class Play
{
    public static string Data;
    static StringWriter errors;

    public static string Start(string scene, params string[] options)
    {
        Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        return Restart(scene, options);
    }

    /// <summary>
    /// Starts again on the same data folder, as the next run of the game would.
    /// </summary>
    public static string Restart(string scene, params string[] options)
    {
        EventsHandler.cbLevelFinished = EventsHandler.cb_HUD_UndoPressed = EventsHandler.cbCursorMoved = null;
        EventsHandler.cbOrientationChanged = null;
        EventsHandler.cbMoveToDirectionRequested = null;
        EventsHandler.cbSpacePressed = null;
        EventsHandler.cbLevelButtonClicked = null;
        EventsHandler.cbPlayerDataUpdated = null;
        EventsHandler.gamePaused = EventsHandler.clearProcessUnderway = EventsHandler.deathProcessUnderway = false;
        HUD.hudMode = HUD.HUDMode.Normal;
        GameController.keysActive = true;
        FieldsData.playerData = null;
        FieldsData.levelStringToLoad = null;
        PlayerData.currentLevel = 0;
        Localization.currentLanguage = "english";
        BuyGame_UI.isOn = false;
        CameraMovement.isDragging = false;

        errors = new StringWriter();
        Console.SetError(errors);
        Scenes.Register();
        string[] args = new string[options.Length + 4];
        options.CopyTo(args, 0);
        args[options.Length] = "--scene";
        args[options.Length + 1] = scene;
        args[options.Length + 2] = "--data";
        args[options.Length + 3] = Data;
        Player.Start(args, Scenes.First);
        return Do();
    }

    /// <summary>
    /// Runs the commands in turn and returns what they printed.
    /// </summary>
    public static string Do(params string[] commands)
    {
        string output = "";
        foreach (string command in commands)
            output += Player.Execute(command);
        Assert.DoesNotContain("exception:", errors.ToString());
        Assert.DoesNotContain("error:", output);
        return output;
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Starts a level the way the map does, through FieldsData, and waits out the scene change.
    /// </summary>
    public static void EnterLevel(int level)
    {
        Start("Menu");
        FieldsData.instance.LoadField(level);
        Do("wait 2");
        Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
