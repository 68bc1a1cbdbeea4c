using UnityEngine;

namespace Play
{
    // "AI", loaded additively by the Farm's SceneLoader: AIManager, the A* Grid, PathRequestManager with
    // Pathfinding, the wander-target parent, InteractionPointManager.
    public static class AIScene
    {
        // Grid margin around the biggest farm level, and the grid used when there is no farm (the scene alone)
        const float GridMargin = 10f;
        static readonly Vector2 DefaultGridSize = new Vector2(100, 100);

        public static void Build()
        {
            // Chickens live under the AIManager (AIManagerTransform: where they go back after perching, pools)
            Play.Build.Add<AIManager>("AIManager").isMainMenu = false;

            // Either object may be null when the scene runs alone; AddGrid then keeps its
            // defaults.
            AddGrid(Object.FindObjectOfType<GameController>(), Object.FindObjectOfType<FarmBoundsHandler>());

            // Pathfinding first: PathRequestManager's Awake takes it. One search a frame on the main thread.
            GameObject requests = Play.Build.Object("PathRequestManager");
            requests.AddComponent<Pathfinding>().shouldRun = true;
            PathRequestManager requestManager = requests.AddComponent<PathRequestManager>();
            // Searches run on the main thread.
            requestManager.usingThreading = false;
            requestManager.maxJobs = 3;

            // AStarMovement finds it by this name and keeps every chicken's wander target under it
            Play.Build.Object("WanderTargetParent");

            Play.Build.Add<InteractionPointManager>("InteractionPointManager").CallsPerPoint = 4;
        }

        // The walkability grid over the farm: centred on the farm on the ground, covering its biggest level, blocked by
        // the buildings' layer (the farm's GameController.BuildingsMask)
        static void AddGrid(GameController game, FarmBoundsHandler farm)
        {
            Grid grid = Play.Build.Add<Grid>("A*");
            grid.nodeRadius = 0.5f;
            grid.checkHeight = 20f;
            grid.gridWorldSize = DefaultGridSize;
            if (game != null)
            {
                // With no GameController the unwalkable mask keeps its default.
                grid.unwalkableMask = game.BuildingsMask;
            }

            if (farm != null && farm.FarmLevels != null && farm.FarmLevels.Length > 0)
            {
                // The starting extremes make the first level set every bound.
                float minX = float.MaxValue, minZ = float.MaxValue, maxX = float.MinValue, maxZ = float.MinValue;
                foreach (FarmBoundsHandler.FarmLevel level in farm.FarmLevels)
                {
                    minX = Mathf.Min(minX, level.Bounds.min.x);
                    minZ = Mathf.Min(minZ, level.Bounds.min.z);
                    maxX = Mathf.Max(maxX, level.Bounds.max.x);
                    maxZ = Mathf.Max(maxZ, level.Bounds.max.z);
                }
                grid.transform.position = new Vector3((minX + maxX) / 2, 0, (minZ + maxZ) / 2);
                // Levels spanning x from -20 to 30 and z from 0 to 40 give a centre of (5, 0, 20)
                // and a size of (70, 60).
                grid.gridWorldSize = new Vector2(maxX - minX + GridMargin * 2, maxZ - minZ + GridMargin * 2);
            }
        }
    }
}
