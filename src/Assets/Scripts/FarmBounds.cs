using UnityEngine;

// The farm's current bounds, kept by the FarmBoundsHandler, for code that has no reference to it (A* requests, event spawns)
public static class FarmBounds
{
    public static Bounds farmBoudns;
}
