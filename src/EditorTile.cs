/*
 * Editor tile whose character property raises the registered callbacks when its occupant is
 * replaced.
 */
using System;

public class EditorTile : Tile
{
    Action<Character> cbCharacterChanged;
    Action<Character> cbCharacterDestroyed;

    public EditorTile(int x, int y)
    {
        this.X = x;
        this.Y = y;
    }

    Character character;
    public Character _character
    {
        get { return character; }
        // The old character's destroyed callback fires first, even when the same character is
        // assigned again. Changed fires only for a new character that is non-null and different.
        // Assigning null therefore reports only the removal.
        set
        {
            Character oldChar = character;
            if (oldChar != null && cbCharacterDestroyed != null)
                cbCharacterDestroyed(oldChar);

            character = value;

            if (cbCharacterChanged != null && character != oldChar && character != null)
                cbCharacterChanged(character);
        }
    }

    public void RegisterCharacterChangedCallback(Action<Character> callback) { cbCharacterChanged += callback; }
    public void UnregisterCharacterChangedCallback(Action<Character> callback) { cbCharacterChanged -= callback; }

    public void RegisterCharacterDestroyedCallback(Action<Character> callback) { cbCharacterDestroyed += callback; }
    public void UnregisterCharacterDestroyedCallback(Action<Character> callback) { cbCharacterDestroyed -= callback; }
}
