using System;
using System.Collections.Generic;
using UnityEngine;

public class Pathfinding : MonoBehaviour
{
    // Switched off when the game quits, a running search stops
    public bool shouldRun = true;

    // Costs of a straight and a diagonal step
    const int straightCost = 10;
    const int diagonalCost = 14;

    // One search at a time, the nodes hold the costs
    static readonly object searchLock = new object();

    public void FindPath(PathRequest request, Action<PathResult> callback)
    {
        if (!shouldRun)
            return;

        Vector3[] waypoints = new Vector3[0];
        bool success = false;

        // May run on a PathRequestManager thread: no engine calls here, hence ReferenceEquals rather than Unity's == null
        Grid grid = Grid.instance;

        // No paths that start or end off the farm
        if (!ReferenceEquals(grid, null) && FarmBounds.farmBoudns.Contains(request.pathStart) && FarmBounds.farmBoudns.Contains(request.pathEnd))
        {
            lock (searchLock)
            {
                // Standing against a building or aiming into one: use the nearest open ground instead
                Node startNode = grid.GetClosestWalkableNode(grid.NodeFromWorldPoint(request.pathStart));
                Node targetNode = grid.GetClosestWalkableNode(grid.NodeFromWorldPoint(request.pathEnd));

                if (startNode != null && targetNode != null)
                {
                    success = Search(grid, startNode, targetNode);

                    if (success)
                        waypoints = RetracePath(startNode, targetNode);
                }
            }
        }

        // Stopped half way, nobody is waiting for it any more
        if (!shouldRun)
            return;

        callback(new PathResult(waypoints, success, request.callback, request));
    }

    bool Search(Grid grid, Node startNode, Node targetNode)
    {
        PriorityQueue<Node, int> openSet = new PriorityQueue<Node, int>();
        HashSet<Node> reached = new HashSet<Node>();
        HashSet<Node> closedSet = new HashSet<Node>();
        List<Node> neighbours = new List<Node>(8);

        startNode.gCost = 0;
        startNode.hCost = GetDistance(startNode, targetNode);
        startNode.parent = null;
        openSet.Enqueue(startNode, startNode.fCost);
        reached.Add(startNode);

        while (openSet.Count > 0)
        {
            if (!shouldRun)
                return false;

            Node current = openSet.Dequeue();

            // Already done through a cheaper entry
            if (!closedSet.Add(current))
                continue;

            if (current == targetNode)
                return true;

            grid.GetNeighbours(current, neighbours);

            for (int i = 0; i < neighbours.Count; i++)
            {
                Node neighbour = neighbours[i];

                if (!neighbour.walkable || closedSet.Contains(neighbour))
                    continue;

                int newCost = current.gCost + GetDistance(current, neighbour);

                if (!reached.Contains(neighbour) || newCost < neighbour.gCost)
                {
                    neighbour.gCost = newCost;
                    neighbour.hCost = GetDistance(neighbour, targetNode);
                    neighbour.parent = current;
                    reached.Add(neighbour);
                    openSet.Enqueue(neighbour, neighbour.fCost);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Walk back from the target and keep the start, the nodes where the path turns and the end
    /// </summary>
    Vector3[] RetracePath(Node startNode, Node endNode)
    {
        List<Node> path = new List<Node>();
        for (Node current = endNode; current != null; current = current.parent)
        {
            path.Add(current);
            if (current == startNode)
                break;
        }
        path.Reverse();

        List<Vector3> waypoints = new List<Vector3>();
        waypoints.Add(new Vector3(path[0].PosX, 0, path[0].PosZ));

        for (int i = 1; i < path.Count; i++)
        {
            bool last = i == path.Count - 1;
            bool turns = !last && (path[i + 1].gridX - path[i].gridX != path[i].gridX - path[i - 1].gridX || path[i + 1].gridZ - path[i].gridZ != path[i].gridZ - path[i - 1].gridZ);

            if (last || turns)
                waypoints.Add(new Vector3(path[i].PosX, 0, path[i].PosZ));
        }

        return waypoints.ToArray();
    }

    int GetDistance(Node a, Node b)
    {
        int dstX = Math.Abs(a.gridX - b.gridX);
        int dstZ = Math.Abs(a.gridZ - b.gridZ);

        return diagonalCost * Math.Min(dstX, dstZ) + straightCost * Math.Abs(dstX - dstZ);
    }
}
