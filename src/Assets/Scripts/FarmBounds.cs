/*
 * Shares the current farm level's bounds globally, for pathfinding and the fox.
 */
using UnityEngine;

public static class FarmBounds
{
    public static Bounds farmBoudns;
}
