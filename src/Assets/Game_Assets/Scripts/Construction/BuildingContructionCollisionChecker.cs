/*
 * After the base setup, matches the inherited trigger box to the given collider's size and center,
 * then enables it.
 */
using UnityEngine;

/// <summary>
/// Collision checker for the building spot
/// </summary>
public class BuildingContructionCollisionChecker : ConstructionCollisionBase<BoxCollider>
{
    public override void SetUpCollisionChecker(BoxCollider collider)
    {
        base.SetUpCollisionChecker(collider);
        triggerCollider.size = collider.size;
        triggerCollider.center = collider.center;
        triggerCollider.enabled = true;
    }
}
