/*
 * Shared enumerations for directions, level outcome, device, orientation, movement kinds and tile
 * kinds; only Orientation gives explicit values.
 */
using UnityEngine;

public enum Direction
{
    left,
    right,
    up,
    down,
    teleport
}

public enum LevelState
{
    playing,
    lost,
    won
}

public enum Device
{
    Desktop,
    Phone,
    Tablet
};

public enum Orientation
{
    Landscape = 0,
    Portrait = 1
};

public enum MovementType
{
    walk,
    slide,
    teleport,
    swim,
    breakingFrac,
    enterWater,
    exitWater
};

public enum TileType
{
    empty,
    land,
    water,
    fractured,
    obstacle,
    goal,
    ice,
    teleport,
    alternator,
    arrow
};
