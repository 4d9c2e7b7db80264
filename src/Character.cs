using System.Xml;

/// <summary>
/// An animal on the board and the tile it stands on.
/// </summary>
public class Character
{
    public enum CharacterType { empty, fox, buffalo, duck };

    public CharacterType characterType;
    public Tile tile;

    public Character(CharacterType characterType, Tile tile)
    {
        this.characterType = characterType;
        this.tile = tile;
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteAttributeString("X", tile.X.ToString());
        writer.WriteAttributeString("Y", tile.Y.ToString());
        writer.WriteAttributeString("characterType", ((int)characterType).ToString());
    }
}
