using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Tests
{
    // A* through PathRequestManager as AStarMovement asks it, in a small farm built here:
    // ground, the Grid, the PathRequestManager with its Pathfinding, buildings on the buildings layer.
    public class PathfindingTests
    {
        const int BuildingLayer = 9;

        static Grid BuildWorld(bool threaded)
        {
            TestGame.Reset();
            FarmBounds.farmBoudns = new Bounds(Vector3.zero, new Vector3(20, 10, 20));

            GameObject ground = new GameObject("Ground");
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.AddComponent<BoxCollider>().size = new Vector3(24, 1, 24);

            Grid grid = new GameObject("A*").AddComponent<Grid>();
            grid.unwalkableMask = 1 << BuildingLayer;
            grid.gridWorldSize = new Vector2(24, 24);
            grid.nodeRadius = 0.5f;
            grid.UpdateGrid(); // Awake baked with the defaults

            GameObject manager = new GameObject("PathRequestManager");
            manager.AddComponent<Pathfinding>();
            manager.AddComponent<PathRequestManager>().usingThreading = threaded;
            Engine.Frame(); // its Start clears the queues, so ask after it
            return grid;
        }

        static void Building(Vector3 pos, Vector3 size)
        {
            GameObject b = new GameObject("Building");
            b.layer = BuildingLayer;
            b.transform.position = pos;
            b.AddComponent<BoxCollider>().size = size;
        }

        // Requests like AStarMovement.RequestPath and runs frames until the callback comes
        static Vector3[] Request(Vector3 start, Vector3 end, out bool success)
        {
            bool done = false, ok = false;
            Vector3[] path = null;
            PathRequestManager.RequestPath(new PathRequest(start, end, (p, s, req) => { path = p; ok = s; done = true; }));

            DateTime until = DateTime.Now.AddSeconds(10);
            while (!done && DateTime.Now < until)
            {
                Engine.Frame();
                Thread.Sleep(5);
            }
            Assert.True(done, "no answer from PathRequestManager " + string.Join("; ", Engine.Exceptions));
            success = ok;
            return path;
        }

        // Points every 0.2 along the path, from its first waypoint to its last
        static List<Vector3> Along(Vector3[] path)
        {
            List<Vector3> points = new List<Vector3>();
            for (int i = 1; i < path.Length; i++)
            {
                Vector3 a = path[i - 1], b = path[i];
                float dx = b.x - a.x, dz = b.z - a.z;
                int steps = Math.Max(1, (int)(Math.Sqrt(dx * dx + dz * dz) / 0.2f));
                for (int s = 0; s <= steps; s++)
                    points.Add(new Vector3(a.x + dx * s / steps, 0, a.z + dz * s / steps));
            }
            return points;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PathGoesAroundBuildingsAndFailsWhenWalledInOrOffTheFarm(bool threaded)
        {
            try
            {
                Grid grid = BuildWorld(threaded);
                // A wall between start and end (x -1..1, z -5..5), and a walled-in pen around (6, 6)
                Building(new Vector3(0, 1, 0), new Vector3(2, 2, 10));
                Building(new Vector3(6, 1, 4), new Vector3(5, 2, 1));
                Building(new Vector3(6, 1, 8), new Vector3(5, 2, 1));
                Building(new Vector3(4, 1, 6), new Vector3(1, 2, 5));
                Building(new Vector3(8, 1, 6), new Vector3(1, 2, 5));
                grid.UpdateGrid(); // as ConstructionHandler does after building

                Assert.False(grid.NodeFromWorldPoint(new Vector3(0, 0, 2)).walkable);
                Assert.True(grid.NodeFromWorldPoint(new Vector3(-6, 0, 0)).walkable);
                Assert.Null(grid.NodeFromWorldPoint(new Vector3(30, 0, 0)));
                // Off the farm is not walkable; the closest walkable node leads back onto it (ChickenOutOfBounds)
                Node closest = grid.GetClosestWalkableNode(grid.NodeFromWorldPoint(new Vector3(11.5f, 0, 0)));
                Assert.True(closest.walkable && closest.PosX < 10 && closest.PosX > 8);
                closest = grid.GetClosestWalkableNode(grid.NodeFromWorldPoint(new Vector3(0, 0, 2)));
                Assert.True(closest.walkable && Math.Abs(closest.PosX) > 1 && Math.Abs(closest.PosX) < 3);

                Vector3[] path = Request(new Vector3(-6, 0, 0), new Vector3(6, 0, 0), out bool success);
                Assert.True(success);
                Assert.True(path.Length >= 3, "a path around the wall turns");
                Assert.True(Math.Abs(path[path.Length - 1].x - 6) <= 1 && Math.Abs(path[path.Length - 1].z) <= 1, "ends at the target");
                foreach (Vector3 w in path)
                    Assert.True(grid.NodeFromWorldPoint(w).walkable, "waypoint on an unwalkable node " + w);
                foreach (Vector3 p in Along(path))
                    Assert.False(Math.Abs(p.x) < 1 && Math.Abs(p.z) < 5, "path goes through the building at " + p);

                path = Request(new Vector3(-6, 0, 0), new Vector3(6, 0, 6), out success);
                Assert.False(success, "the pen is walled in");
                Assert.Empty(path);

                Request(new Vector3(-6, 0, 0), new Vector3(15, 0, 0), out success);
                Assert.False(success, "off the farm");
                Assert.Equal(threaded, PathRequestManager.instance.pathsCompleted > 0); // counted on the threaded way only
            }
            finally
            {
                PathRequestManager.StopThreads();
            }
        }

        // Unthreaded, as the AI scene runs it
        [Fact]
        public void PumpkinNodeIsAvoidedUntilTheGridIsUpdated()
        {
            try
            {
                Grid grid = BuildWorld(false);
                Vector3 start = new Vector3(-6, 0, 0), end = new Vector3(6, 0, 0);

                // As PumpkinAttackEvent.SpawnPumpkin does
                Node pumpkin = grid.NodeFromWorldPoint(Vector3.zero);
                pumpkin.walkable = false;

                Vector3[] path = Request(start, end, out bool success);
                Assert.True(success);
                foreach (Vector3 p in Along(path))
                    Assert.NotSame(pumpkin, grid.NodeFromWorldPoint(p));

                // The event ends: the grid is baked again and the way is straight
                grid.UpdateGrid();
                Assert.True(pumpkin.walkable);
                path = Request(start, end, out success);
                Assert.True(success);
                Assert.Equal(2, path.Length);
            }
            finally
            {
                PathRequestManager.StopThreads();
            }
        }
    }
}
