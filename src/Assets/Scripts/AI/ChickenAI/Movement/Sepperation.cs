/*
 * Pushes a chicken away from every other active chicken standing within radius on the flat plane,
 * each push weighted by how close the other is. The summed push becomes a steering correction at
 * the chicken's current speed.
 */
using UnityEngine;

public class Sepperation : MovementBase<AIMovementBase>
{
    #region Variables
    /// <summary>
    /// Chickens closer than this push us away
    /// </summary>
    public float radius = 0.75f;
    #endregion
    #region Methods
    public override void Initalize(Rigidbody rigi, AIMovementBase _myAI)
    {
        nameID = "Sepperation";
        base.Initalize(rigi, _myAI);
    }

    public override Vector3 GenerateMovementVector()
    {
        Vector3 myPos = myAI.myRigidbody.position;
        Vector3 away = Vector3.zero;

        for (int i = 0; i < AIManager.activeOnFarm.Count; i++)
        {
            ChickenAI other = AIManager.activeOnFarm[i];
            if (other == null || other.transform == myAI.myTransform || !other.gameObject.activeInHierarchy)
            {
                continue;
            }

            Vector3 fromOther = myPos - other.transform.position;
            fromOther.y = 0;
            float dst = fromOther.magnitude;

            // Skips anyone at or past the radius, and anyone almost on the same spot, where
            // dividing by dst would blow up. Example: radius 0.75 and dst 0.25 give a unit push
            // times 1 - 0.25/0.75, about 0.67.
            if (dst >= radius || dst < 0.0001f)
            {
                continue;
            }

            // Weighted by how far inside the radius they are
            away += fromOther / dst * (1 - dst / radius);
        }

        // No neighbours, or pushes that cancel out, mean no steering, and no zero vector gets
        // normalized.
        if (away == Vector3.zero)
        {
            return Vector3.zero;
        }

        Vector3 velocity = currentVelocity;
        velocity.y = 0;

        desiredVelocity = away.normalized * myAI.Stats.currentSpeed;

        // Desired minus current flat velocity: the change needed to head straight away at full
        // speed.
        return desiredVelocity - velocity;
    }
    #endregion
}
