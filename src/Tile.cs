using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// One cell of the board. A teleport keeps the position of its partner in linkedTilePosition.
/// </summary>
public class Tile
{
    public int X { get; protected set; }
    public int Y { get; protected set; }

    public Vector2 linkedTilePosition;

    public Action<Tile> cbTileChanged;

    TileType type = TileType.empty;
    public TileType tileType
    {
        get { return type; }
        set
        {
            type = value;
            if (cbTileChanged != null)
                cbTileChanged(this);
        }
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteAttributeString("X", X.ToString());
        writer.WriteAttributeString("Y", Y.ToString());
        writer.WriteAttributeString("tileType", ((int)tileType).ToString());
        writer.WriteAttributeString("linkedX", ((int)linkedTilePosition.x).ToString());
        writer.WriteAttributeString("linkedY", ((int)linkedTilePosition.y).ToString());
    }

    /// <summary>
    /// Reads only the attributes, so the reader stays on this element for the next sibling.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        tileType = (TileType)int.Parse(reader.GetAttribute("tileType"));
        linkedTilePosition = new Vector2(int.Parse(reader.GetAttribute("linkedX") ?? "0"), int.Parse(reader.GetAttribute("linkedY") ?? "0"));
    }
}
