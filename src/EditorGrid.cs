/*
 * Editable level grid that fills itself with EditorTile cells, places tiles and characters on
 * them, and saves or loads the whole level as XML under a World root. Each tile's character and
 * tile events are routed through the grid to the listeners registered on it. Loading reads the
 * size and name, rebuilds empty cells through SetupWorld, and then restores tiles and characters
 * from their child elements.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using UnityEngine;

[XmlRoot("World")]
public class EditorGrid : Grid
{
    public List<Character> characters;

    Action<Character> cbCharacterChanged;
    Action<Character> cbCharacterDestroyed;

    Dictionary<string, Character> characterPrototypes;

    public EditorGrid(int width, int height)
    {
        SetupWorld(width, height);
    }

    /// <summary>
    /// XmlSerializer uses this parameterless constructor; the grid has no cells until ReadXml calls
    /// SetupWorld.
    /// </summary>
    public EditorGrid()
    {

    }

    /// <summary>
    /// Replaces every cell and empties characters, discarding any previous level data.
    /// </summary>
    void SetupWorld(int width, int height)
    {
        this.Width = width;
        this.Height = height;

        tiles = new EditorTile[width, height];

        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
            {
                EditorTile userTile = new EditorTile(x, y);
                userTile.RegisterCharacterChangedCallback(OnCharacterChanged);
                userTile.RegisterCharacterDestroyedCallback(OnCharacterDestroyed);
                userTile.cbTileChanged += OnTileChanged;
                tiles[x, y] = userTile;
            }

        characters = new List<Character>();
    }

    /// <summary>
    /// The _character setter fires the old occupant's destroyed callback and the new one's changed
    /// callback. The empty type clears the tile and returns null. PlaceCharacter does not add the
    /// result to characters; ReadXml_Characters does.
    /// </summary>
    public Character PlaceCharacter(Character.CharacterType type, EditorTile tile)
    {
        if (type == Character.CharacterType.empty)
        {
            tile._character = null;
            return null;
        }

        Character animal = tile._character = new Character(type, tile);

        return animal;
    }

    public void PlaceTile(TileType type, Tile tile)
    {
        // Overwriting one end of a teleport pair resets the partner to empty, but only when the
        // partner is another teleport that links back here. This happens even if the new type is
        // teleport again.
        if (tile.tileType == TileType.teleport)
        {
            Tile linkedTile = GetTileAt((int)tile.linkedTilePosition.x, (int)tile.linkedTilePosition.y);
            if (tile != linkedTile && linkedTile.tileType == TileType.teleport && (int)linkedTile.linkedTilePosition.x == tile.X && (int)linkedTile.linkedTilePosition.y == tile.Y)
            {
                linkedTile.tileType = TileType.empty;
            }
        }
        tile.tileType = type;
    }

    public void RegisterCharacterChanged(Action<Character> cb) { cbCharacterChanged += cb; }
    public void UnregisterCharacterChanged(Action<Character> cb) { cbCharacterChanged -= cb; }

    public void RegisterCharacterDestroyed(Action<Character> cb) { cbCharacterDestroyed += cb; }
    public void UnregisterCharacterDestroyed(Action<Character> cb) { cbCharacterDestroyed -= cb; }

    public void RegisterTileChanged(Action<Tile> cb) { cbTileChangedCallback += cb; }
    public void UnregisterTileChanged(Action<Tile> cb) { cbTileChangedCallback -= cb; }

    void OnCharacterChanged(Character c)
    {
        if (cbCharacterChanged == null)
            return;
        cbCharacterChanged(c);
    }

    void OnCharacterDestroyed(Character c)
    {
        if (cbCharacterDestroyed == null)
            return;
        cbCharacterDestroyed(c);
    }

    /// <summary>
    /// Cells are written column by column (every y for x = 0, then x = 1, and so on), and each tile
    /// writes its own content. Characters follow in list order.
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
        writer.WriteAttributeString("Width", Width.ToString());
        writer.WriteAttributeString("Height", Height.ToString());
        writer.WriteAttributeString("Name", name);

        //TILES
        writer.WriteStartElement("Tiles");
        for (int x = 0; x < Width; x++)
            for (int y = 0; y < Height; y++)
            {
                writer.WriteStartElement("Tile");
                tiles[x, y].WriteXml(writer);
                writer.WriteEndElement();
            }
        writer.WriteEndElement();

        //CHARACTERS
        writer.WriteStartElement("Characters");
        foreach (Character ch in characters)
        {
            writer.WriteStartElement("Character");
            ch.WriteXml(writer);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    public override void ReadXml(XmlReader reader)
    {
        this.Width = int.Parse(reader.GetAttribute("Width"));
        this.Height = int.Parse(reader.GetAttribute("Height"));
        this.name = reader.GetAttribute("Name");

        SetupWorld(Width, Height);

        // Scans the remaining nodes to the end of the input, handing each one named Tiles or
        // Characters to its reader; other names are skipped.
        while (reader.Read())
        {
            switch (reader.Name)
            {
                case "Tiles":
                    ReadXml_Tiles(reader);
                    break;
                case "Characters":
                    ReadXml_Characters(reader);
                    break;
            }
        }
    }

    void ReadXml_Tiles(XmlReader reader)
    {
        if (reader.ReadToDescendant("Tile"))
        {
            do
            {
                // Coordinates come from each element's X and Y attributes, so element order does
                // not matter. A missing attribute makes int.Parse throw, and a value outside the
                // grid throws on the array index.
                int x = int.Parse(reader.GetAttribute("X"));
                int y = int.Parse(reader.GetAttribute("Y"));
                tiles[x, y].ReadXml(reader);
            } while (reader.ReadToNextSibling("Tile"));
        }
    }

    void ReadXml_Characters(XmlReader reader)
    {
        if (reader.ReadToDescendant("Character"))
        {
            do
            {
                int x = int.Parse(reader.GetAttribute("X"));
                int y = int.Parse(reader.GetAttribute("Y"));
                EditorTile t = (EditorTile)tiles[x, y];
                // characterType is stored as the enum's numeric value.
                characters.Add(PlaceCharacter((Character.CharacterType)int.Parse(reader.GetAttribute("characterType")), t));
            } while (reader.ReadToNextSibling("Character"));
        }
    }
}
