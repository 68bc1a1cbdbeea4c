/*
 * Steering term that lines this chicken up with its group's average horizontal velocity. It
 * returns the change from the current to the desired velocity. It returns zero with no group, no
 * other members, or a group nearly at rest.
 */
using UnityEngine;

public class Allignment : MovementBase<AIMovementBase>
{
    #region Methods
    public override void Initalize(Rigidbody rigi, AIMovementBase _myAI)
    {
        nameID = "Allignment";
        base.Initalize(rigi, _myAI);
    }

    public override Vector3 GenerateMovementVector()
    {
        AIGroup group = myAI.Group != null ? myAI.Group.ThisAIsGroup() : null;
        if (group == null)
        {
            return Vector3.zero;
        }

        Vector3 meanVelocity = Vector3.zero;
        int count = 0;

        for (int i = 0; i < group.info.inGroup.Count; i++)
        {
            GroupManager other = group.info.inGroup[i];
            if (other == null || other == myAI.Group || other.AI == null)
            {
                continue;
            }
            meanVelocity += other.AI.Movement.myRigidbody.velocity;
            count++;
        }

        if (count == 0)
        {
            return Vector3.zero;
        }

        // Example: two others moving at (2,0,0) and (0,0,2) give a mean of (1,0,1), magnitude
        // about 1.41, well above the 0.05 cutoff.
        meanVelocity = meanVelocity / count;
        meanVelocity.y = 0;

        // The group is standing still, nothing to line up with
        if (meanVelocity.magnitude < 0.05f)
        {
            return Vector3.zero;
        }

        Vector3 velocity = currentVelocity;
        velocity.y = 0;

        desiredVelocity = meanVelocity;

        return desiredVelocity - velocity;
    }
    #endregion
}
