using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour
{
    public static Grid instance;

    // Layers of the things chickens can't walk through (the buildings)
    public LayerMask unwalkableMask;
    // Size of the grid in world units (x, z), centred on this transform. Should cover the biggest farm
    public Vector2 gridWorldSize = new Vector2(100, 100);
    public float nodeRadius = 0.5f;
    // How far above the ground the bake checks start, higher than any building
    public float checkHeight = 20f;

    Node[,] grid;
    float nodeDiameter;
    Vector3 worldBottomLeft;

    // The farm bounds the grid was baked with, nodes outside them aren't walkable
    Vector3 bakedFarmCenter;
    Vector3 bakedFarmExtents;

    void Awake()
    {
        instance = this;
        UpdateGrid();
    }

    void Update()
    {
        // Farm got bigger (or was set up), bake again so the new land is walkable
        if (FarmBounds.farmBoudns.center != bakedFarmCenter || FarmBounds.farmBoudns.extents != bakedFarmExtents)
            UpdateGrid();
    }

    /// <summary>
    /// Re-bake which nodes are walkable from the buildings in the scene and the farm bounds
    /// </summary>
    public void UpdateGrid()
    {
        nodeDiameter = nodeRadius * 2;
        int sizeX = Mathf.RoundToInt(gridWorldSize.x / nodeDiameter);
        int sizeZ = Mathf.RoundToInt(gridWorldSize.y / nodeDiameter);
        Vector3 bottomLeft = transform.position - new Vector3(gridWorldSize.x / 2, 0, gridWorldSize.y / 2);

        Node[,] nodes = grid;
        if (nodes == null || nodes.GetLength(0) != sizeX || nodes.GetLength(1) != sizeZ || bottomLeft != worldBottomLeft)
        {
            nodes = new Node[sizeX, sizeZ];
            for (int x = 0; x < sizeX; x++)
            {
                for (int z = 0; z < sizeZ; z++)
                {
                    nodes[x, z] = new Node(bottomLeft.x + x * nodeDiameter + nodeRadius, bottomLeft.z + z * nodeDiameter + nodeRadius, x, z);
                }
            }
        }

        Bounds farm = FarmBounds.farmBoudns;
        bakedFarmCenter = farm.center;
        bakedFarmExtents = farm.extents;

        RaycastHit hit;
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                Node n = nodes[x, z];
                bool onFarm = Mathf.Abs(n.PosX - farm.center.x) <= farm.extents.x && Mathf.Abs(n.PosZ - farm.center.z) <= farm.extents.z;

                if (!onFarm)
                {
                    n.walkable = false;
                    continue;
                }

                // Drop a ball the size of the node from above, if it lands on a building the node is blocked
                Ray down = new Ray(new Vector3(n.PosX, bottomLeft.y + checkHeight, n.PosZ), new Vector3(0, -1, 0));
                n.walkable = !Physics.SphereCast(down, nodeRadius, out hit, checkHeight, unwalkableMask);
            }
        }

        worldBottomLeft = bottomLeft;
        grid = nodes;
    }

    /// <summary>
    /// The node under a world position, null if it's off the grid
    /// </summary>
    public Node NodeFromWorldPoint(Vector3 worldPosition)
    {
        // Also called from the pathfinding threads: read only the baked fields here, never the transform
        Node[,] nodes = grid;
        if (nodes == null)
            return null;

        int x = Mathf.FloorToInt((worldPosition.x - worldBottomLeft.x) / nodeDiameter);
        int z = Mathf.FloorToInt((worldPosition.z - worldBottomLeft.z) / nodeDiameter);

        if (x < 0 || z < 0 || x >= nodes.GetLength(0) || z >= nodes.GetLength(1))
            return null;

        return nodes[x, z];
    }

    /// <summary>
    /// The walkable node nearest to this one (itself if it is walkable), null if there is none
    /// </summary>
    public Node GetClosestWalkableNode(Node node)
    {
        Node[,] nodes = grid;
        if (node == null || nodes == null)
            return null;

        if (node.walkable)
            return node;

        int sizeX = nodes.GetLength(0);
        int sizeZ = nodes.GetLength(1);
        int maxRing = System.Math.Max(sizeX, sizeZ);

        Node closest = null;
        int closestDst = int.MaxValue;

        // Look in square rings around the node, once one is found keep going while a ring could still hold a closer one
        for (int ring = 1; ring <= maxRing && ring * ring < closestDst; ring++)
        {
            for (int dx = -ring; dx <= ring; dx++)
            {
                // Only the edge of the ring: whole columns at the sides, the top and bottom cell in between
                int step = (dx == -ring || dx == ring) ? 1 : ring * 2;

                for (int dz = -ring; dz <= ring; dz += step)
                {
                    int x = node.gridX + dx;
                    int z = node.gridZ + dz;

                    if (x < 0 || z < 0 || x >= sizeX || z >= sizeZ)
                        continue;

                    int dst = dx * dx + dz * dz;
                    if (nodes[x, z].walkable && dst < closestDst)
                    {
                        closest = nodes[x, z];
                        closestDst = dst;
                    }
                }
            }
        }

        return closest;
    }

    /// <summary>
    /// The nodes around this one a chicken could step to. Diagonals only when both sides are open, so no cutting corners
    /// </summary>
    public void GetNeighbours(Node node, List<Node> neighbours)
    {
        neighbours.Clear();

        Node[,] nodes = grid;
        int sizeX = nodes.GetLength(0);
        int sizeZ = nodes.GetLength(1);

        for (int dx = -1; dx <= 1; dx++)
        {
            for (int dz = -1; dz <= 1; dz++)
            {
                if (dx == 0 && dz == 0)
                    continue;

                int x = node.gridX + dx;
                int z = node.gridZ + dz;

                if (x < 0 || z < 0 || x >= sizeX || z >= sizeZ)
                    continue;

                if (dx != 0 && dz != 0 && (!nodes[x, node.gridZ].walkable || !nodes[node.gridX, z].walkable))
                    continue;

                neighbours.Add(nodes[x, z]);
            }
        }
    }
}
