/*
 * Maps tile and animal types to sprites by their enum's integer value, and creates named sprite
 * objects at their tile's grid coordinates, for both the editor and the level.
 */
using UnityEngine;

/// <summary>
/// The sprites of the tiles and animals, indexed by their enums, and the objects that show them.
/// </summary>
public class ImagesHandler : MonoBehaviour
{
    public Sprite[] tileSprites;
    public Sprite[] characterSprites;

    public Sprite GetTileImageByType(TileType type)
    {
        // The cast value is used directly as an index, so a value past the array's end throws
        // IndexOutOfRangeException.
        return tileSprites[(int)type];
    }

    public Sprite GetCharacterImageByType(Character.CharacterType type)
    {
        return characterSprites[(int)type];
    }

    public GameObject ShowTile(Tile tile, Transform parent)
    {
        // World position equals grid coordinates, one unit per tile. Tiles use tile_z and animals
        // use char_z, so the two layers are kept apart in depth.
        return CreateSpriteObject("Tile_" + tile.X + "_" + tile.Y, GetTileImageByType(tile.tileType), new Vector3(tile.X, tile.Y, Constants.tile_z), parent);
    }

    public GameObject ShowCharacter(Character character, Transform parent)
    {
        Tile t = character.tile;
        return CreateSpriteObject(character.characterType.ToString(), GetCharacterImageByType(character.characterType), new Vector3(t.X, t.Y, Constants.char_z), parent);
    }

    GameObject CreateSpriteObject(string objectName, Sprite sprite, Vector3 position, Transform parent)
    {
        GameObject obj = new GameObject(objectName);
        obj.transform.SetParent(parent);
        // This is set after parenting, and transform.position is a world position, so the parent's
        // offset does not move the sprite.
        obj.transform.position = position;
        obj.AddComponent<SpriteRenderer>().sprite = sprite;
        return obj;
    }
}
