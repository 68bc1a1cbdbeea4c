using UnityEngine;

namespace Play
{
    // Build index 2: the farm. FarmWorld builds the managers, cameras, ground and prefabs; FarmUI the canvas and
    // the UI scripts; Wire fills the references they leave, as the scene file would hold them.
    public static class FarmScene
    {
        public static void Build()
        {
            GameObject world = FarmWorld.Build();
            GameObject canvas = FarmUI.Build();
            Play.Build.Wire(world, canvas);
        }
    }
}
