/*
 * Steering term that draws this chicken toward the average position of the other group members at
 * current speed. It returns desired minus current horizontal velocity. It returns zero with no
 * group, no others, or within minDistance of the centre.
 */
using UnityEngine;

public class Cohesion : MovementBase<AIMovementBase>
{
    #region Variables
    /// <summary>
    /// Close enough to the centre, leave the rest to the other behaviours
    /// </summary>
    public float minDistance = 1f;
    #endregion
    #region Methods
    public override void Initalize(Rigidbody rigi, AIMovementBase _myAI)
    {
        nameID = "Cohesion";
        base.Initalize(rigi, _myAI);
    }

    public override Vector3 GenerateMovementVector()
    {
        AIGroup group = myAI.Group != null ? myAI.Group.ThisAIsGroup() : null;
        if (group == null)
        {
            return Vector3.zero;
        }

        Vector3 centre = Vector3.zero;
        int count = 0;

        for (int i = 0; i < group.info.inGroup.Count; i++)
        {
            GroupManager other = group.info.inGroup[i];
            if (other == null || other == myAI.Group)
            {
                continue;
            }
            centre += other.transform.position;
            count++;
        }

        if (count == 0)
        {
            return Vector3.zero;
        }

        // Example: others at (0,0,0) and (4,0,0) put the centre at (2,0,0); from (2,0,3) toCentre
        // is (0,0,-3), distance 3, so the desired velocity points along -z at currentSpeed.
        Vector3 toCentre = centre / count - myAI.myRigidbody.position;
        toCentre.y = 0;
        float dst = toCentre.magnitude;

        if (dst < minDistance)
        {
            return Vector3.zero;
        }

        Vector3 velocity = currentVelocity;
        velocity.y = 0;

        desiredVelocity = toCentre / dst * myAI.Stats.currentSpeed;

        return desiredVelocity - velocity;
    }
    #endregion
}
