/*
 * Lists the four seasons a level button can carry, copied into each field's data.
 */
using UnityEngine;

public enum Season
{
    Summer,
    Autumn,
    Winter,
    Spring
}
