/*
 * Runs one level. LoadLevel parses the XML in FieldsData.levelStringToLoad into an EditorGrid,
 * shows its tiles and animals, and flips the animals listed as facing left. MoveCharacters is
 * reached through cbMoveToDirectionRequested. It moves each animal one tile the same way, front
 * animal first, and pushes the tiles they stood on before, which Undo pops back. Once every animal
 * stands on a goal, it sets clearProcessUnderway, raises cbLevelFinished and, after
 * NavigationController's clearLevelDelay, goes to LevelSelect.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Runs the chosen level: shows its board, moves all animals together, keeps the moves for undo
/// and ends the level when every animal stands on a goal.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; InputController reaches Undo through it.
    /// </summary>
    public static GameController instance;

    /// <summary>
    /// False while NavigationController has input turned off.
    /// </summary>
    public static bool keysActive = true;

    public EditorGrid grid;

    Dictionary<Character, GameObject> characterObjects = new Dictionary<Character, GameObject>();
    // Each kept move holds the tile every animal stood on before it.
    Stack<Tile[]> undoHistory = new Stack<Tile[]>();
    GameObject board;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Subscribed here and removed in OnDestroy, so the static callback never calls a destroyed
        // controller after the scene changes.
        EventsHandler.cbMoveToDirectionRequested += MoveCharacters;
        LoadLevel();
    }

    void OnDestroy()
    {
        EventsHandler.cbMoveToDirectionRequested -= MoveCharacters;
    }

    void LoadLevel()
    {
        // LoadLevel also serves as restart. It drops the old board, undo history and object map,
        // then rebuilds everything from the XML.
        if (board != null)
            Destroy(board);
        undoHistory.Clear();
        characterObjects.Clear();

        XmlSerializer serializer = new XmlSerializer(typeof(EditorGrid));
        grid = (EditorGrid)serializer.Deserialize(new StringReader(FieldsData.levelStringToLoad));
        Utilities.AdjustOrtographicCamera(grid);

        board = new GameObject("Board");
        ImagesHandler images = FindObjectOfType<ImagesHandler>();
        foreach (Tile t in grid.tiles)
            images.ShowTile(t, board.transform);

        // Facing comes from FieldsData's entry at PlayerData.currentLevel. An animal whose tile
        // matches an entry with faceRight false is drawn flipped.
        List<AnimalDirection> directions = FieldsData.instance.fieldList[PlayerData.currentLevel].animalDirections;
        foreach (Character c in grid.characters)
        {
            GameObject obj = images.ShowCharacter(c, board.transform);
            if (directions != null)
                foreach (AnimalDirection d in directions)
                    if (!d.faceRight && (int)d.coords.x == c.tile.X && (int)d.coords.y == c.tile.Y)
                        obj.GetComponent<SpriteRenderer>().flipX = true;
            characterObjects.Add(c, obj);
        }
    }

    void MoveCharacters(Direction dir)
    {
        if (HUD.hudMode != HUD.HUDMode.Normal || !keysActive || EventsHandler.gamePaused || EventsHandler.clearProcessUnderway)
            return;

        Tile[] before = CurrentTiles();

        // The animal furthest in the direction of the move goes first, so the ones behind can
        // follow into the tiles it leaves.
        List<Character> order = new List<Character>(grid.characters);
        // The sort is descending by Ahead. Moving right with animals at x = 1 and x = 2, the one
        // at 2 moves to 3 first, and the one at 1 then moves into 2. In the other order, the
        // animal at 1 would be blocked.
        order.Sort((a, b) => Ahead(b, dir).CompareTo(Ahead(a, dir)));

        bool moved = false;
        foreach (Character c in order)
        {
            Tile target = grid.GetTileAtDirection(c.tile, dir);
            // A blocked animal stays where it is, while the others still move.
            if (target == null || target.tileType == TileType.empty || target.tileType == TileType.obstacle || CharacterAt(target) != null)
                continue;
            c.tile = target;
            moved = true;
        }

        // A move in which no animal moved leaves no undo entry.
        if (!moved)
            return;

        // The tiles are stored in grid.characters order, and Undo restores them by index. The list
        // must therefore keep its order between a push and its pop.
        undoHistory.Push(before);
        UpdateCharacterObjects();
        CheckLevelCleared();
    }

    static int Ahead(Character c, Direction dir)
    {
        switch (dir)
        {
            case Direction.left: return -c.tile.X;
            case Direction.right: return c.tile.X;
            case Direction.up: return c.tile.Y;
            default: return -c.tile.Y;
        }
    }

    Character CharacterAt(Tile t)
    {
        return grid.characters.Find(c => c.tile == t);
    }

    Tile[] CurrentTiles()
    {
        return grid.characters.ConvertAll(c => c.tile).ToArray();
    }

    void UpdateCharacterObjects()
    {
        foreach (Character c in grid.characters)
            characterObjects[c].transform.position = new Vector3(c.tile.X, c.tile.Y, Constants.char_z);
    }

    void CheckLevelCleared()
    {
        if (!grid.characters.TrueForAll(c => c.tile.tileType == TileType.goal))
            return;

        EventsHandler.clearProcessUnderway = true;
        EventsHandler.Invoke_Empty_Callback(EventsHandler.cbLevelFinished);
        StartCoroutine(BackToLevelSelection_Delayed());
    }

    IEnumerator BackToLevelSelection_Delayed()
    {
        yield return new WaitForSeconds(NavigationController.instance.clearLevelDelay);
        BackToLevelSelection();
    }

    public void Undo()
    {
        if (undoHistory.Count == 0 || EventsHandler.clearProcessUnderway)
            return;

        Tile[] before = undoHistory.Pop();
        for (int i = 0; i < before.Length; i++)
            grid.characters[i].tile = before[i];
        // Undo does not check for a cleared level, since a clear already blocks undo.
        UpdateCharacterObjects();
    }

    public void RestartLevel(HUD.HUDMode mode)
    {
        // Restarting is refused once a clear is underway, like moves and undo.
        if (EventsHandler.clearProcessUnderway)
            return;
        LoadLevel();
    }

    public void BackToLevelSelection()
    {
        NavigationController.instance.GoToScene("LevelSelect");
    }
}
