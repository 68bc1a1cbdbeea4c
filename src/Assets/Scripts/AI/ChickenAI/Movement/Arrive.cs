/*
 * Steering term that heads for the path target at the current speed, slowing inside the slow-down
 * distance and braking at the target. It returns desired minus current horizontal velocity, and
 * zero with no target.
 */
using UnityEngine;

public class Arrive : MovementBase<AIMovementBase>
{
    #region Variables
    /// <summary>
    /// The slowest we go while arriving
    /// </summary>
    public float minSpeed = 2f;
    #endregion
    #region Methods
    public override void Initalize(Rigidbody rigi, AIMovementBase _myAI)
    {
        nameID = "Arrive";
        base.Initalize(rigi, _myAI);
    }

    public override Vector3 GenerateMovementVector()
    {
        Transform target = myAI.PathTarget();
        if (target == null)
        {
            return Vector3.zero;
        }

        Vector3 velocity = currentVelocity;
        velocity.y = 0;

        Vector3 toTarget = target.position - myAI.myRigidbody.position;
        toTarget.y = 0;
        float dst = toTarget.magnitude;

        // We are there, brake
        if (dst <= myAI.Stats.maxDstToBeAtLocation)
        {
            return -velocity;
        }

        float slowDown = myAI.Stats.slowDownDistance;

        // Following an A* path outside the slow down distance: the path steers instead
        if (slowDown > 0 && dst > slowDown && myAI.usingAStar && myAI.HasPath())
        {
            return Vector3.zero;
        }

        float speed = myAI.Stats.currentSpeed;

        if (slowDown > 0 && dst < slowDown)
        {
            // Example: speed 6, slowDown 4 and dst 2 give 6*2/4 = 3; at dst 1 it gives 1.5,
            // clamped up to minSpeed 2. The upper bound keeps the range valid when speed is below
            // minSpeed.
            speed = Mathf.Clamp(speed * dst / slowDown, minSpeed, speed > minSpeed ? speed : minSpeed);
        }

        desiredVelocity = toTarget / dst * speed;

        return desiredVelocity - velocity;
    }
    #endregion
}
