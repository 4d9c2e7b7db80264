/*
 * Holds progress as lists of level numbers plus static fields for the level being played. Each Set
 * or Pop method adds a number only if it is absent, then raises cbPlayerDataUpdated even when
 * nothing changed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The saved progress. Every change raises cbPlayerDataUpdated, which FieldsData saves.
/// </summary>
[Serializable]
public class PlayerData
{
    /// <summary>
    /// These are static, so they are not part of any serialized instance.
    /// </summary>
    public static int currentLevel;
    public static string currentLevel_Name;

    public int lastButtonNumber;
    public List<int> levels_Cleared = new List<int>();
    // Levels whose clear or unlock animation has already played on the map.
    public List<int> levels_Popped_Clear = new List<int>();
    public List<int> levels_Popped_Open = new List<int>();

    /// <summary>
    /// Because adds skip duplicates, this counts distinct cleared levels.
    /// </summary>
    public int LevelClearedCount { get { return levels_Cleared.Count; } }

    public bool IsLevelCleared(int levelNumber)
    {
        return levels_Cleared.Contains(levelNumber);
    }

    public void SetLevelAsClear(int levelNumber)
    {
        if (!levels_Cleared.Contains(levelNumber))
            levels_Cleared.Add(levelNumber);
        Updated();
    }

    public void PopLevelClear(int levelNumber)
    {
        if (!levels_Popped_Clear.Contains(levelNumber))
            levels_Popped_Clear.Add(levelNumber);
        Updated();
    }

    public void PopLevelOpen(int levelNumber)
    {
        if (!levels_Popped_Open.Contains(levelNumber))
            levels_Popped_Open.Add(levelNumber);
        Updated();
    }

    void Updated()
    {
        if (EventsHandler.cbPlayerDataUpdated != null)
            EventsHandler.cbPlayerDataUpdated(this);
    }
}
