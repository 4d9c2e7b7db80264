/*
 * Runs the level editor. Start builds an EditorGrid of width by height, shows each tile under a
 * "Board" object, and registers for the grid's tile and character callbacks, which keep the shown
 * objects in step with the grid. Update turns a left click into a grid cell by rounding the world
 * point, then places a tile or an animal, and Return writes the grid out as XML. Teleports are
 * paired two at a time as they are placed. The SetMode methods choose what a click places and
 * raise cbBuildModeChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The level editor: a click places the chosen tile or animal, Return saves the board as a level.
/// </summary>
public class BuildController : MonoBehaviour
{
    public enum BuildMode { ground, character };

    public BuildMode buildMode = BuildMode.ground;
    public TileType tileType = TileType.land;
    public Character.CharacterType characterType = Character.CharacterType.fox;

    /// <summary>
    /// Raised after either SetMode method; it may be null.
    /// </summary>
    public Action cbBuildModeChanged;

    public int width = 8;
    public int height = 6;
    public string levelName = "NewLevel";

    EditorGrid grid;
    GameObject board;
    ImagesHandler images;
    /// <summary>
    /// Filled once in Start with an object for every grid tile, so OnTileChanged can look up any
    /// tile it is given.
    /// </summary>
    Dictionary<Tile, GameObject> tileObjects = new Dictionary<Tile, GameObject>();
    Dictionary<Character, GameObject> characterObjects = new Dictionary<Character, GameObject>();
    // A teleport placed while no other waits for a partner waits here for the next one.
    Tile unlinkedTeleport;

    void Start()
    {
        grid = new EditorGrid(width, height);
        grid.name = levelName;
        // An ImagesHandler must already be in the scene, and BuildLevelEditor adds it before this
        // object.
        images = FindObjectOfType<ImagesHandler>();
        board = new GameObject("Board");
        foreach (Tile t in grid.tiles)
            tileObjects.Add(t, images.ShowTile(t, board.transform));
        Utilities.AdjustOrtographicCameraForEditor(grid);

        // The callbacks are registered only after the tile objects exist, so OnTileChanged always
        // finds an entry.
        grid.RegisterTileChanged(OnTileChanged);
        grid.RegisterCharacterChanged(OnCharacterChanged);
        grid.RegisterCharacterDestroyed(OnCharacterDestroyed);
    }

    public void SetMode_BuildGround(TileType type)
    {
        buildMode = BuildMode.ground;
        tileType = type;
        EventsHandler.Invoke_Empty_Callback(cbBuildModeChanged);
    }

    public void SetMode_BuildCharacter(Character.CharacterType type)
    {
        buildMode = BuildMode.character;
        characterType = type;
        EventsHandler.Invoke_Empty_Callback(cbBuildModeChanged);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
            SaveLevel();

        // Only the frame the button goes down counts, and clicks over a UI object are dropped.
        // Without the second check, choosing an editor button would also paint the tile under it.
        if (!Input.GetMouseButtonDown(0) || (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()))
            return;

        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Tiles sit at integer coordinates, so rounding picks the nearest one; a click at (2.4,
        // 0.6) lands on tile (2,1).
        Tile tile = grid.GetTileAt(Mathf.RoundToInt(point.x), Mathf.RoundToInt(point.y));
        if (tile == null)
            return;

        if (buildMode == BuildMode.character)
        {
            grid.PlaceCharacter(characterType, (EditorTile)tile);
            return;
        }

        grid.PlaceTile(tileType, tile);
        if (tileType == TileType.teleport)
            LinkTeleport(tile);
    }

    void LinkTeleport(Tile tile)
    {
        // A new teleport first points at itself, so it has a valid link while it waits for a
        // partner.
        tile.linkedTilePosition = new Vector2(tile.X, tile.Y);
        // Placing A makes it wait. Placing B then links A and B to each other and clears the wait.
        // If the same tile is clicked again, or the waiting tile was painted over with another
        // type, the new tile waits instead.
        if (unlinkedTeleport == null || unlinkedTeleport == tile || unlinkedTeleport.tileType != TileType.teleport)
        {
            unlinkedTeleport = tile;
            return;
        }
        tile.linkedTilePosition = new Vector2(unlinkedTeleport.X, unlinkedTeleport.Y);
        unlinkedTeleport.linkedTilePosition = new Vector2(tile.X, tile.Y);
        unlinkedTeleport = null;
    }

    void OnTileChanged(Tile tile)
    {
        tileObjects[tile].GetComponent<SpriteRenderer>().sprite = images.GetTileImageByType(tile.tileType);
    }

    void OnCharacterChanged(Character character)
    {
        // The grid's character list and the object map are both updated in this callback.
        grid.characters.Add(character);
        characterObjects.Add(character, images.ShowCharacter(character, board.transform));
    }

    void OnCharacterDestroyed(Character character)
    {
        grid.characters.Remove(character);
        Destroy(characterObjects[character]);
        characterObjects.Remove(character);
    }

    /// <summary>
    /// Written where a level is kept, in the form the game loads.
    /// </summary>
    public void SaveLevel()
    {
        string folder = Application.dataPath + "/Levels";
        Directory.CreateDirectory(folder);
        // The file name comes from grid.name, which Start set from levelName. File.CreateText
        // replaces any file that already has that name.
        using (StreamWriter writer = File.CreateText(folder + "/" + grid.name + ".xml"))
        {
            new XmlSerializer(typeof(EditorGrid)).Serialize(writer, grid);
        }
        Debug.Log("Level saved: " + folder + "/" + grid.name + ".xml");
    }
}
