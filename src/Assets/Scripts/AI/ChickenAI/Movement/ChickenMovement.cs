using UnityEngine;

public class ChickenMovement : AIMovementBase
{
    /// <summary>
    /// Tries at a random point on the farm before falling back to the closest point on it
    /// </summary>
    private const int wanderTries = 5;

    /// <summary>
    /// How far inside the farm's edge a wander point has to be
    /// </summary>
    private const float edgeMargin = 1f;

    public ChickenMovement(ChickenAI _myAI, GroupManager _group) : base(_myAI)
    {
        Group = _group;
    }

    /// <summary>
    /// Move the wander target to a random walkable point within the wander radius, kept on the farm
    /// </summary>
    public void MoveWanderTargetToRandomLocation()
    {
        Bounds farm = FarmBounds.farmBoudns;
        bool hasFarm = farm.extents != Vector3.zero;

        Vector3 pos = myTransform.position;

        for (int i = 0; i < wanderTries; i++)
        {
            Vector2 offset = Random.insideUnitCircle * Stats.wanderRadius;
            pos = new Vector3(myTransform.position.x + offset.x, 0, myTransform.position.z + offset.y);

            if (!hasFarm || InsideFarm(farm, pos))
                break;
        }

        if (hasFarm && !InsideFarm(farm, pos))
        {
            float marginX = Mathf.Clamp(edgeMargin, 0, farm.extents.x);
            float marginZ = Mathf.Clamp(edgeMargin, 0, farm.extents.z);
            pos.x = Mathf.Clamp(pos.x, farm.center.x - farm.extents.x + marginX, farm.center.x + farm.extents.x - marginX);
            pos.z = Mathf.Clamp(pos.z, farm.center.z - farm.extents.z + marginZ, farm.center.z + farm.extents.z - marginZ);
        }

        MoveWanderTargetToLocation(pos, true);
    }

    private bool InsideFarm(Bounds farm, Vector3 pos)
    {
        return Mathf.Abs(pos.x - farm.center.x) <= farm.extents.x - edgeMargin && Mathf.Abs(pos.z - farm.center.z) <= farm.extents.z - edgeMargin;
    }
}
