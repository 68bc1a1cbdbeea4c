/*
 * Steering term that copies the buddy's horizontal velocity, returning the difference from this
 * chicken's own; zero when there is no buddy.
 */
using UnityEngine;

public class MatchVelocity : MovementBase<AIMovementBase>
{
    #region Methods
    public override void Initalize(Rigidbody rigi, AIMovementBase _myAI)
    {
        nameID = "MatchVelocity";
        base.Initalize(rigi, _myAI);
    }

    public override Vector3 GenerateMovementVector()
    {
        if (myAI.buddy == null)
        {
            return Vector3.zero;
        }

        Vector3 velocity = currentVelocity;
        velocity.y = 0;

        desiredVelocity = myAI.buddy.velocity;
        desiredVelocity.y = 0;

        return desiredVelocity - velocity;
    }
    #endregion
}
