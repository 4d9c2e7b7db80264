/*
 * Holds a 2D tile array indexed [x, y] with bounds-checked lookup and neighbour lookup by
 * direction, where up is y+1 and down is y-1. OnTileChanged raises a tile-changed callback. The
 * XML members write and read nothing.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


[XmlRoot("World")]
public class Grid : IXmlSerializable
{
	public Tile[,] tiles;

	public System.Action<Tile> cbTileChangedCallback;

	public int Width { get; protected set; }
	public int Height { get; protected set; }

	public string name;

	public Tile GetTileAt(int x, int y)
	{
		// Out-of-range coordinates give null, so a neighbour past an edge, e.g. left of x = 0, is
		// null rather than an exception.
		if (x < 0 || x >= Width || y < 0 || y >= Height)
		{
			return null;
		}
		return tiles[x, y];
	}

	public Tile GetTileAtDirection(Tile t, Direction dir)
	{
		Tile tileAtDirection = null;
		switch (dir)
		{
			case Direction.left:
				tileAtDirection = GetTileAt(t.X - 1, t.Y);
				break;
			case Direction.right:
				tileAtDirection = GetTileAt(t.X + 1, t.Y);
				break;
			case Direction.up:
				tileAtDirection = GetTileAt(t.X, t.Y + 1);
				break;
			case Direction.down:
				tileAtDirection = GetTileAt(t.X, t.Y - 1);
				break;
		}
		return tileAtDirection;
	}

	public void OnTileChanged(Tile tile)
	{
		if (cbTileChangedCallback != null)
			cbTileChangedCallback(tile);
	}

	#region XML
	public XmlSchema GetSchema()
	{
		return null;
	}

	public virtual void WriteXml(XmlWriter writer) { }

	public virtual void ReadXml(XmlReader reader) { }

	#endregion
}
