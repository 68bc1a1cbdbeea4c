public class Node
{
    // Can a chicken stand here (baked from the buildings, pumpkins switch it off)
    public bool walkable;

    // World centre of the node
    public float PosX;
    public float PosZ;

    // Where it sits in the grid
    public int gridX;
    public int gridZ;

    // A* costs of the last search that reached this node
    public int gCost;
    public int hCost;
    public Node parent;

    public Node(float _posX, float _posZ, int _gridX, int _gridZ)
    {
        PosX = _posX;
        PosZ = _posZ;
        gridX = _gridX;
        gridZ = _gridZ;
    }

    public int fCost
    {
        get { return gCost + hCost; }
    }
}
