/*
 * Tests the level map: progress saved before a restart and the button animations it starts,
 * cursor, mouse and drag control, the map's pause menu, the full-version offer once every level is
 * cleared, the ending button, the unlock rules and where each platform keeps the save.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests
{
    /// <summary>
    /// A const so InlineData attributes can use it; the same string goes to --platform.
    /// </summary>
    const string Phone = "Android";

    // Starts the scene on a save that the game reads at start, as a later run of the game would.
    static string StartWith(string scene, string cleared, string popped, int last = 0)
    {
        Play.Start("Menu");
        // Level 0 is always listed as popped open ahead of the given ones; cleared "0" and popped
        // "0,1" give levels_Cleared [0], levels_Popped_Clear [0,1] and levels_Popped_Open [0,0,1].
        File.WriteAllText(Play.Data + "/Saves/Progress.json", "{\"lastButtonNumber\":" + last + ",\"levels_Cleared\":[" + cleared
            + "],\"levels_Popped_Clear\":[" + popped + "],\"levels_Popped_Open\":[0," + popped + "]}");
        Play.Restart(scene);
        return Play.Do("screen");
    }

    static string Scene() => SceneManager.GetActiveScene().name;

    [Fact]
    public void Job6_ClearThenUnlockPlayThenArrowsAndSpaceEnterALevel()
    {
        // With level 0 cleared but nothing popped yet, the map first shows button 1 plain open and
        // button 2 locked, then plays the clear and the unlock one after the other.
        string s = StartWith("LevelSelect", "0", "");
        Assert.Contains("animator: LevelButton_1 = Unlocked", s);
        Assert.Contains("sprite: open_1 at (0, 0.03)", s);
        Assert.Contains("sprite: locked_2 at (2, 0.03)", s);
        s = Play.Do("wait 0.8", "screen");
        Assert.Contains("animator: LevelButton_1 = Unlocked_Clear", s);
        Assert.Contains("oneshot buttonClear", s);
        Assert.Contains("animator: LevelButton_2 = Locked", s);
        s = Play.Do("wait 1", "screen");
        Assert.Contains("sprite: cleared_1 at (0, 0.03)", s);
        Assert.Contains("animator: LevelButton_2 = Locked_Unlocked", s);
        Assert.Contains("sprite: open_2 at (2, 0.03)", s);
        Assert.Contains("oneshot buttonUnlock", s);
        Assert.Contains("animator: LevelButton_3 = Locked", s);

        // RightArrow moves the cursor to button 2 at (2, 0) with the camera following, and Space
        // there enters level 1.
        s = Play.Do("key RightArrow", "wait 1", "screen");
        Assert.Contains("sprite: cursor at (2, 0)", s);
        Assert.Contains("camera: (2, 0)", s);
        Play.Do("key Space", "wait 2");
        Assert.Equal(("Level", 1), (Scene(), PlayerData.currentLevel));
    }

    [Fact]
    public void CursorMovesByGridRefusesLockedAndComesBack()
    {
        StartWith("LevelSelect", "0", "0,1");
        Assert.Contains("sprite: cursor at (0, 0)", Play.Do("key LeftArrow", "key DownArrow", "key UpArrow", "screen"));
        Assert.Contains("sprite: cursor at (2, 2)", Play.Do("key RightArrow", "key UpArrow", "screen"));
        // The button at (2, 2) is locked, so Space keeps the map.
        Play.Do("key Space", "wait 2");
        Assert.Equal("LevelSelect", Scene());
        Assert.Contains("sprite: cursor at (4, 2)", Play.Do("key RightArrow", "key DownArrow", "screen"));
        Play.Do("key LeftArrow", "key DownArrow", "key Space", "wait 2");
        Assert.Equal(("Level", 1), (Scene(), PlayerData.currentLevel));
        // Leaving the level returns the cursor and camera to the button it was entered from.
        string s = Play.Do("key Escape", "wait 0.1", "click Back", "wait 2", "screen");
        Assert.Contains("scene: LevelSelect", s);
        Assert.Contains("sprite: cursor at (2, 0)", s);
        Assert.Contains("camera: (2, 0)", s);
    }

    [Fact]
    public void MouseHoversClicksAndDragsTheMap()
    {
        StartWith("LevelSelect", "0", "0,1");
        // Camera at (0, 0), size 5 on 1920x1080: 108 pixels a unit, the origin at (960, 540).
        string s = Play.Do("mouse 1176 756", "wait 0.1", "screen");
        // (1176 - 960) / 108 = 2 and (756 - 540) / 108 = 2, so hovering puts the cursor on (2, 2)
        // without moving the camera.
        Assert.Contains("sprite: cursor at (2, 2)", s);
        Assert.Contains("camera: (0, 0)", s);
        Play.Do("press 0", "release 0", "wait 2");
        Assert.Equal("LevelSelect", Scene());
        // Dragging 160 pixels left moves the camera 160 / 108 ≈ 1.48 units right; after release it
        // comes to rest at (4, 0).
        Assert.Contains("camera: (1.48, 0)", Play.Do("mouse 960 100", "press 0", "mouse 900 100", "mouse 800 100", "screen"));
        Assert.Contains("camera: (4, 0)", Play.Do("release 0", "wait 0.5", "screen"));
        // With the camera at (4, 0), pixel x 744 is 4 + (744 - 960) / 108 = 2, so this click hits
        // button (2, 0) and enters level 1.
        Play.Do("mouse 744 540", "press 0", "release 0", "wait 2");
        Assert.Equal(("Level", 1), (Scene(), PlayerData.currentLevel));
    }

    [Fact]
    public void Job7_MapPauseMenu()
    {
        Play.Start("LevelSelect");
        string s = Play.Do("wait 1", "key Escape", "wait 0.1", "screen");
        Assert.Contains("hud: Pause", s);
        foreach (string line in new[] { "> button: Resume", "text: Back to Menu", "text: Settings", "text: Quit to Desktop", "text: Buy Full Game" })
            Assert.Contains(line, s);
        Assert.Contains("open url: https://", Play.Do("click Buy Game"));
        s = Play.Do("key Escape", "wait 0.1", "screen");
        Assert.Contains("hud: Normal", s);
        Assert.DoesNotContain("text: Back to Menu", s);
        Assert.Contains("hud: Normal", Play.Do("click Pause", "wait 0.1", "click Resume", "wait 0.1", "screen"));
        Play.Do("click Pause", "wait 0.1", "click BackToMenu", "wait 2");
        Assert.Equal("Menu", Scene());
        Play.Restart("LevelSelect");
        Play.Do("wait 1", "click Pause", "wait 0.1", "click Quit");
        Assert.True(Player.quit);
    }

    [Theory]
    [InlineData("A", "LinuxPlayer")]
    [InlineData("Escape", Phone)]
    public void Job8_OfferWithEveryLevelCleared(string key, string platform)
    {
        // On both platforms the offer opens once levels 0 to 2 are all cleared; it hides the HUD
        // and the pause button.
        Play.Start("Menu", "--platform", platform);
        FieldsData.playerData.levels_Cleared.AddRange(new[] { 0, 1, 2 });
        NavigationController.instance.GoToScene("LevelSelect");
        string s = Play.Do("wait 2", "screen");
        Assert.Contains("hud: Hidden", s);
        Assert.Contains("text: Over 50 levels await in the Full Version!", s);
        Assert.DoesNotContain("button: Pause", s);
        Assert.Contains("open url: https://", Play.Do("click StoreButton"));
        // On the phone A is pressed first and leaves the offer open; there Escape closes it, while
        // on desktop A does.
        Assert.Contains("text: Visit Store Page", Play.Do(platform == Phone ? "key A" : "wait 0.1", "screen"));
        s = Play.Do("key " + key, "wait 0.1", "screen");
        Assert.Contains("hud: Normal", s);
        Assert.DoesNotContain("Visit Store Page", s);
        Assert.Contains("button: Pause", s);
    }

    [Fact]
    public void Job10_ProgressSurvivesARestartAndTheEndingButtonLeadsToTheEnding()
    {
        Play.Start("LevelSelect");
        // Set after the scene starts, so the restart shows the map as a new run reads the save.
        foreach (int level in new[] { 0, 1, 2 })
            FieldsData.playerData.SetLevelAsClear(level);
        Play.Restart("LevelSelect");
        Assert.Contains("animator: EndingButton = Locked_Unlocked", Play.Do("wait 4", "screen"));
        Play.Do("key Escape", "key RightArrow", "key UpArrow", "key RightArrow", "key Space", "wait 2.5");
        Assert.Equal("EndingScene", Scene());
    }

    [Fact]
    public void UnlockRules()
    {
        Play.Start("LevelSelect");
        FieldsData data = FieldsData.instance;
        // Open states for levels -1, 0, 1, 2, 3 and 1000 in that order; -1 and 3 stay closed in
        // every case.
        bool[] Open() => new[] { data.IsLevelUnlocked(-1), data.IsLevelUnlocked(0), data.IsLevelUnlocked(1), data.IsLevelUnlocked(2), data.IsLevelUnlocked(3), data.IsLevelUnlocked(1000) };
        Assert.Equal(new[] { false, true, false, false, false, false }, Open());
        FieldsData.playerData.SetLevelAsClear(0);
        Assert.Equal(new[] { false, true, true, false, false, false }, Open());
        data.fieldList[2].requiredLevels.Add(0); // one cleared required level of several opens
        Assert.Equal(new[] { false, true, true, true, false, false }, Open());
        // A fresh PlayerData drops the clear of level 0, so level 1 closes again.
        FieldsData.playerData = new PlayerData();
        FieldsData.playerData.SetLevelAsClear(2); // a cleared level stays open; the last one opens the ending
        Assert.Equal(new[] { false, true, false, true, false, true }, Open());
    }

    [Theory]
    [InlineData("LinuxPlayer")]
    [InlineData(Phone)]
    public void ProgressIsSavedWhereTheDeviceKeepsIt(string platform)
    {
        Play.Start("Menu", "--platform", platform);
        FieldsData.playerData.SetLevelAsClear(1);
        string file = Play.Data + "/Saves/Progress.json";
        // A phone keeps the save in PlayerPrefs under "PlayerData" and writes no file; desktop
        // writes Progress.json and sets no key.
        string saved = platform == Phone ? PlayerPrefs.GetString("PlayerData") : File.ReadAllText(file);
        Assert.Contains("\"levels_Cleared\":[1]", saved);
        Assert.Equal(platform == Phone, !File.Exists(file));
        Assert.Equal(platform == Phone, PlayerPrefs.HasKey("PlayerData"));
        // After a restart the clear of level 1 is read back, and level 0 stays uncleared.
        Play.Restart("Menu", "--platform", platform);
        Assert.True(FieldsData.playerData.IsLevelCleared(1));
        Assert.False(FieldsData.playerData.IsLevelCleared(0));
    }
}
