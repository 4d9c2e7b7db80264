/*
 * Plays levels through the Play harness, which takes input and waits as text commands and reports
 * the scene as "screen" lines of sprites, texts and HUD mode. The tests check animal positions,
 * undo, pause, restart, winning and the saved progress, then build a level in the editor and play
 * it. The last two drive EditorGrid alone: its XML round trip and how overwriting a teleport
 * clears its partner.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Each animal as type(x,y) in the grid's character order, e.g. "fox(0,0) buffalo(0,1)
    /// duck(0,3)" at level 2's start; the equality checks rely on that order.
    /// </summary>
    static string Animals() => string.Join(" ", GameController.instance.grid.characters.ConvertAll(c => c.characterType + "(" + c.tile.X + "," + c.tile.Y + ")"));
    static Image Button(string name) => System.Array.Find(Object.FindObjectsOfType<Image>(), i => i.gameObject.name == name);

    [Fact]
    public void Job9_PlayUndoPauseRestartAndWin()
    {
        Play.EnterLevel(0);
        Assert.Contains("sprite: goal at (3, 1)", Play.Do("screen"));
        Assert.Contains("sprite: fox at (1, 0)", Play.Do("key RightArrow", "screen"));
        // Undo shows the pressed sprite at once while the fox slides back: after 0.3 s it is at
        // (0, 0) and the sprite is plain again.
        Play.Do("key Z");
        Image undo = Button("Undo");
        Assert.Equal("undo_pressed", undo.sprite.name);
        Assert.Contains("sprite: fox at (0, 0)", Play.Do("wait 0.3", "screen"));
        Assert.Equal("undo", undo.sprite.name);
        Play.Do("key RightArrow", "click Undo");
        Assert.Equal("fox(0,0)", Animals());

        // The RightArrow after Escape comes while paused, so the fox stays at (1, 0); ">" marks
        // the focused button.
        string pause = Play.Do("key RightArrow", "key Escape", "wait 0.1", "key RightArrow", "screen");
        Assert.Contains("hud: Pause", pause);
        foreach (string line in new[] { "text: Level 1", "> button: Resume", "text: Restart Level", "text: Back to Map", "text: Settings", "text: Buy Full Game" })
            Assert.Contains(line, pause);
        Assert.Contains("sprite: fox at (1, 0)", pause);
        Assert.Contains("open url: https://", Play.Do("click Buy Game"));
        Assert.Contains("sprite: fox at (0, 0)", Play.Do("click Restart", "wait 0.1", "screen"));
        Assert.Equal(HUD.HUDMode.Normal, HUD.hudMode);

        // From (0, 0), three rights reach (3, 0) and up reaches the goal at (3, 1); the win hides
        // the HUD, saves level 0 as cleared and then loads the map.
        Play.Do("key RightArrow", "key RightArrow", "key RightArrow", "key UpArrow", "wait 0.5");
        Assert.Equal(HUD.HUDMode.Hidden, HUD.hudMode);
        Assert.Contains("\"levels_Cleared\":[0]", File.ReadAllText(Play.Data + "/Saves/Progress.json"));
        Assert.Contains("scene: LevelSelect", Play.Do("wait 3.5", "screen"));
    }

    [Fact]
    public void MovesBlockAtEdgesEmptyObstaclesAndStuckAnimalsAndUndoStepsBack()
    {
        Play.EnterLevel(2);
        Assert.Equal("fox(0,0) buffalo(0,1) duck(0,3)", Animals());
        Play.Do("key UpArrow");
        Assert.Equal("fox(0,1) buffalo(0,2) duck(0,3)", Animals()); // the line follows its front; the edge holds the duck
        Play.Do("key UpArrow");
        Assert.Equal("fox(0,1) buffalo(0,2) duck(0,3)", Animals()); // the duck blocks the line behind it
        // Tile (1, 3), right of the duck, made empty must stop the duck; only the buffalo moves
        // right.
        GameController.instance.grid.GetTileAt(1, 3).tileType = TileType.empty;
        Play.Do("key RightArrow");
        Assert.Equal("fox(0,1) buffalo(1,2) duck(0,3)", Animals()); // obstacle and empty tile block
        Assert.Contains("sprite: buffalo at (1, 2)", Play.Do("screen"));
        Play.Do("key Z", "key Z", "key Z");
        Assert.Equal("fox(0,0) buffalo(0,1) duck(0,3)", Animals()); // a blocked move left no step
        Play.Do("key UpArrow", "key RightArrow", "click Pause", "wait 0.1", "key Z");
        Assert.Equal("fox(0,1) buffalo(1,2) duck(0,3)", Animals()); // no undo while paused
        // Restart also turns tile (1, 3) back to land.
        Play.Do("click Restart", "wait 0.1", "key Z");
        Assert.Equal("fox(0,0) buffalo(0,1) duck(0,3)", Animals()); // restart drops the undo steps
        Assert.Equal(TileType.land, GameController.instance.grid.GetTileAt(1, 3).tileType);
    }

    [Fact]
    public void SwipesMoveAlongTheirLongerSideOnAPhone()
    {
        Play.Start("Menu", "--platform", "Android");
        FieldsData.instance.LoadField(0);
        // Pointer y grows upward. This swipe goes 400 pixels right and 100 up, so its longer side
        // moves the fox right to (1, 0).
        Play.Do("wait 2", "mouse 300 1000", "press 0", "mouse 700 1100", "release 0");
        Assert.Equal("fox(1,0)", Animals());
        // The next press starts at the last position, (700, 1100); reaching (750, 1400) is 50
        // across and 300 up, a vertical swipe.
        Play.Do("press 0", "mouse 750 1400", "release 0", "press 0", "mouse 820 1350", "release 0");
        Assert.Equal("fox(1,1)", Animals());
    }

    [Fact]
    public void WinLocksTheBoardThenMapComesBackAfterClearLevelDelay()
    {
        Play.EnterLevel(0);
        Image pause = Button("Pause");
        Play.Do("key RightArrow", "key RightArrow", "key RightArrow", "key UpArrow");
        Assert.True(FieldsData.playerData.IsLevelCleared(0));
        // After the win, moves, undo and Escape are ignored: the fox stays on the goal and the
        // pause button is faded and inactive.
        Play.Do("key LeftArrow", "key Z", "key Escape", "wait 0.3");
        Assert.Equal("fox(3,1)", Animals());
        Assert.Equal(HUD.HUDMode.Hidden, HUD.hudMode);
        Assert.Equal(0f, pause.color.a, 1);
        Assert.False(pause.gameObject.activeInHierarchy);
        // 0.3 s plus clearLevelDelay minus 0.4 s lands 0.1 s before the delay ends, so the level
        // still shows; 1.5 s more passes it.
        Play.Do("wait " + (NavigationController.instance.clearLevelDelay - 0.4f));
        Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Contains("scene: LevelSelect", Play.Do("wait 1.5", "screen"));
    }

    [Fact]
    public void Job11_EditorPlacesTilesAndAnimalsAndSavesALevelTheGameLoads()
    {
        Play.Start("LevelEditor");
        UIController ui = Play.Find<UIController>();
        Play.Do("click land");
        Assert.Equal(Color.red, ui.tileTypeGameObjectMap[TileType.land].GetComponent<Image>().color);
        // The board's 8x6 tiles show at 90 pixels each, tile (0, 0) at pixel (645, 315).
        string Put(string button, params int[] xy)
        {
            string output = button == null ? "" : Play.Do("click " + button);
            // Each x, y pair is one press and release at that tile's pixel, e.g. tile (3, 0) at
            // (645 + 270, 315) = (915, 315).
            for (int i = 0; i < xy.Length; i += 2)
                output += Play.Do("mouse " + (645 + 90 * xy[i]) + " " + (315 + 90 * xy[i + 1]), "press 0", "release 0");
            return output;
        }
        Put("land", 0, 0, 1, 0, 3, 0);
        Put("goal", 2, 0);
        Put("teleport", 4, 4, 6, 4);
        Put("fox", 0, 0, 3, 0);
        Assert.Equal(Color.red, ui.characterTypeGameObjectMap[Character.CharacterType.fox].GetComponent<Image>().color);
        Assert.Equal(Color.white, ui.tileTypeGameObjectMap[TileType.land].GetComponent<Image>().color);
        // The empty animal brush is chosen through its click event, since a click on "empty" picks
        // the tile button; clicking (3, 0) then removes the fox there.
        ui.characterTypeGameObjectMap[Character.CharacterType.empty].GetComponent<Button>().onClick.Invoke();
        Put(null, 3, 0);
        Put("empty", 3, 0); // the tile button comes first
        // Land over teleport (4, 4) turns its partner (6, 4) empty.
        Put("land", 4, 4);
        string shown = Play.Do("key Return", "screen");
        Assert.Contains("sprite: land at (4, 4)", shown);
        Assert.Contains("sprite: empty at (6, 4)", shown);
        Assert.Contains("sprite: empty at (3, 0)", shown);
        Assert.DoesNotContain("fox at (3, 0)", shown);

        Play.Restart("Menu");
        FieldsData.levelStringToLoad = File.ReadAllText(Play.Data + "/Levels/NewLevel.xml");
        NavigationController.instance.GoToScene("Level");
        Play.Do("wait 2");
        Assert.Equal("fox(0,0)", Animals());
        Assert.Equal(TileType.empty, GameController.instance.grid.GetTileAt(3, 0).tileType);
        // Only the fox at (0, 0) is left, and two rights reach the goal at (2, 0).
        Play.Do("key RightArrow", "key RightArrow", "wait 0.5");
        Assert.Equal(HUD.HUDMode.Hidden, HUD.hudMode);
    }

    [Fact]
    public void BoardXmlWritesAndReadsBack()
    {
        EditorGrid grid = new EditorGrid(3, 2) { name = "Round" };
        // The callback adds each placed character to grid.characters, which is written out and
        // compared below.
        grid.RegisterCharacterChanged(grid.characters.Add);
        grid.PlaceTile(TileType.water, grid.GetTileAt(1, 0));
        grid.PlaceTile(TileType.teleport, grid.GetTileAt(0, 1));
        grid.PlaceTile(TileType.teleport, grid.GetTileAt(2, 1));
        grid.GetTileAt(0, 1).linkedTilePosition = new Vector2(2, 1);
        grid.GetTileAt(2, 1).linkedTilePosition = new Vector2(0, 1);
        grid.PlaceCharacter(Character.CharacterType.duck, (EditorTile)grid.GetTileAt(2, 0));
        grid.PlaceCharacter(Character.CharacterType.fox, (EditorTile)grid.GetTileAt(1, 1));

        XmlSerializer xml = new XmlSerializer(typeof(EditorGrid));
        StringWriter text = new StringWriter();
        xml.Serialize(text, grid);
        EditorGrid back = (EditorGrid)xml.Deserialize(new StringReader(text.ToString()));

        Assert.Equal((3, 2, "Round"), (back.Width, back.Height, back.name));
        foreach (Tile t in grid.tiles)
        {
            Tile b = back.GetTileAt(t.X, t.Y);
            Assert.Equal((t.tileType, t.linkedTilePosition), (b.tileType, b.linkedTilePosition));
        }
        Assert.Equal(2, back.characters.Count);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(grid.characters[i].characterType, back.characters[i].characterType);
            // Each read character must sit on the very tile object of the new grid, and that tile
            // must point back at it.
            Assert.Same(back.GetTileAt(grid.characters[i].tile.X, grid.characters[i].tile.Y), back.characters[i].tile);
            Assert.Same(back.characters[i], ((EditorTile)back.characters[i].tile)._character);
        }
    }

    [Fact]
    public void OverwritingATeleportClearsOnlyAPartnerThatLinksBack()
    {
        EditorGrid grid = new EditorGrid(4, 1);
        Tile Teleport(int x, int linkX)
        {
            Tile t = grid.GetTileAt(x, 0);
            grid.PlaceTile(TileType.teleport, t);
            t.linkedTilePosition = new Vector2(linkX, 0);
            return t;
        }
        Teleport(0, 1);
        Teleport(1, 0);
        Teleport(2, 3);  // one way: 2 points at 3, 3 points at itself
        Teleport(3, 3);

        // Tile 1 links to 0 and 0 back to 1, so overwriting 1 clears 0.
        grid.PlaceTile(TileType.land, grid.GetTileAt(1, 0));
        Assert.Equal(TileType.empty, grid.GetTileAt(0, 0).tileType);
        // Tile 2 points at 3 but 3 points at itself, so 3 stays a teleport.
        grid.PlaceTile(TileType.land, grid.GetTileAt(2, 0));
        Assert.Equal(TileType.teleport, grid.GetTileAt(3, 0).tileType);
        grid.PlaceTile(TileType.goal, grid.GetTileAt(3, 0));
        Assert.Equal((TileType.land, TileType.land, TileType.goal), (grid.GetTileAt(1, 0).tileType, grid.GetTileAt(2, 0).tileType, grid.GetTileAt(3, 0).tileType));
    }
}
