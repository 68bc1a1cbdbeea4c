/*
 * Moves one AI's Rigidbody using the steering behaviours found among its child components. The
 * constructor takes the Rigidbody and AIStats from the AI's transform and gives every IMovement
 * child to an AgentVehicle. An AStarMovement later registers itself through aStar and supplies the
 * wander target. Each physics step, FixedUpdate turns the vehicle's summed force into a smoothed
 * velocity, pushes the body with it, caps its speed and turns it. Update must run only after
 * SetWanderTarget, because it measures the distance that AtWantedLocation and AStarMovement read.
 */
using UnityEngine;


public class AIMovementBase : IMovementManager
{
    /// <summary>
    /// Smoothed acceleration that builds up across physics steps in CalculateForce and is applied
    /// by ApplyForce.
    /// </summary>
    protected Vector3 velocity = Vector3.zero;

    public Transform myTransform { get; }

    public AStarMovement aStar { get; set; }

    public AgentVehicle<AIMovementBase> myVehicle { get; protected set; }


    //Physics, stats, pathfinding and grouping
    public Rigidbody myRigidbody { get; protected set; }

    public AIStats Stats { get; protected set; }

    public GroupManager Group { get; set; }

    protected IAI thisAI;

    Transform wanderTarget;

    public bool usingAStar;

    public bool targetingObject;

    Vector3 targetPoint;

    public Rigidbody buddy;

    bool attacking;

    /// <summary>
    /// Distance to the wander target, refreshed each Update. It is -1 before the first Update.
    /// </summary>
    public float dstToPathTarget = -1;

    public AIMovementBase(IAI _thisAI)
    {
        thisAI = _thisAI;
        myRigidbody = thisAI.myTransform.GetComponent<Rigidbody>();
        myTransform = thisAI.myTransform;
        Stats = thisAI.myTransform.GetComponent<AIStats>();
        myVehicle = new AgentVehicle<AIMovementBase>();
        myVehicle.Initialize(this, thisAI.myTransform.GetComponentsInChildren<IMovement<AIMovementBase>>());
    }

    public void SetWanderTarget(Transform target)
    {
        wanderTarget = target;
    }

    public virtual void Update()
    {
        dstToPathTarget = Vector3.Distance(myTransform.position, wanderTarget.position);

        if (new Vector2(myRigidbody.velocity.x, myRigidbody.velocity.z).magnitude > 0)
            thisAI.MyAnim.EnableAnimation("Moving");
        else
            thisAI.MyAnim.DisableAnimation("Moving");


    }

    public virtual void FixedUpdate(bool lockedMovement)
    {
        // Steering is skipped while the body is kinematic, during an attack burst, or when
        // movement is locked. Rotation still runs in every case.
        if (myRigidbody.isKinematic == false && !attacking && !lockedMovement)
        {
            CalculateForce();
            ApplyForce();
        }
        // Faces the direction of travel, or the point set by TargetObject while targeting.
        if (!targetingObject)
        {
            ApplyRotation(myRigidbody.velocity);
        }
        else
        {
            ApplyRotation(targetPoint - myTransform.position);
        }
    }

    /// <summary>
    /// Subtracting the current velocity first makes each change shrink as velocity nears the
    /// steering force. Example with mass 1 and timeToReachTargetSpeed 0.5: steering (4,0,0) against
    /// zero velocity gives acceleration 4 and dV 8. dV is capped at maxAcceleration 2, so velocity
    /// becomes (2,0,0).
    /// </summary>
    private void CalculateForce()
    {
        Vector3 steeringForce = myVehicle.GenerateSteeringForce();

        steeringForce -= velocity;

        Vector3 acceleration = steeringForce / myRigidbody.mass;

        Vector3 dV = Vector3.zero;

        dV = acceleration / Stats.timeToReachTargetSpeed;

        if (dV.magnitude > Stats.maxAcceleration)
            dV = dV.normalized * Stats.maxAcceleration;

        velocity += dV;
    }

    private void ApplyForce()
    {
        // Acceleration mode ignores mass. The speed cap below uses the full velocity, including
        // its vertical part.
        myRigidbody.AddForce(velocity, ForceMode.Acceleration);

        Debug.DrawRay(myTransform.position + myTransform.up, velocity, Color.green);

        if (myRigidbody.velocity.magnitude > Stats.currentSpeed)
            myRigidbody.velocity = myRigidbody.velocity.normalized * Stats.currentSpeed;

        Debug.DrawRay(myTransform.position + myTransform.up, myRigidbody.velocity, Color.black);
    }

    private void ApplyRotation(Vector3 wantedLookDir)
    {

        // A direction this short gives no usable heading, so the current rotation is kept.
        if (wantedLookDir.magnitude < 0.05f)
        {
            return;
        }

        wantedLookDir = wantedLookDir.normalized;

        Debug.DrawRay(myTransform.position, wantedLookDir, Color.red);

        Quaternion lookToWantedDir = Quaternion.LookRotation(wantedLookDir, Vector3.up);


        // Clearing x and z keeps only the turn about the vertical axis, so the body does not tip
        // toward targets above or below it.
        lookToWantedDir.x = 0;
        lookToWantedDir.z = 0;

        // Each step turns by the fraction rotationSpeed × fixedDeltaTime. With 2 and a 0.02 s
        // step, that is 4% of the remaining turn.
        Quaternion lookAngleInerpolation = Quaternion.Slerp(
            myRigidbody.rotation,
            lookToWantedDir,
            Stats.rotationSpeed * Time.fixedDeltaTime);

        myRigidbody.MoveRotation(lookAngleInerpolation);
    }

    /// <summary>
    /// VelocityChange adds the difference from the current velocity, so the body moves at once at
    /// speed toward the path target. The attacking flag then holds off steering until StopAttack.
    /// </summary>
    public void Attack(float speed)
    {
        velocity = Vector3.zero;

        velocity += (PathTarget().position - myTransform.position).normalized * speed;

        myRigidbody.AddForce(velocity - myRigidbody.velocity, ForceMode.VelocityChange);

        attacking = true;
    }

    public void StopAttack()
    {
        attacking = false;
    }

    public void GetNewPath()
    {
        aStar.GetNewPath();
    }

    public void DrawPath()
    {
        aStar.OnDrawGizmosSelected();
    }

    /// <summary>
    /// Without the grid, the target goes exactly to pos. With it, an unwalkable nearest node is
    /// swapped for the closest walkable one. The target then moves to that node's x and z with y 0,
    /// but only if the node is walkable; otherwise it stays put.
    /// </summary>
    public void MoveWanderTargetToLocation(Vector3 pos, bool useGrid)
    {
        if (!useGrid)
        {
            PathTarget().position = pos;
            return;
        }

        Node nearestNode = Grid.instance.NodeFromWorldPoint(pos);
        Node higherPrioNode = null;

        if (nearestNode != null && !nearestNode.walkable)
        {
            higherPrioNode = Grid.instance.GetClosestWalkableNode(nearestNode);

            if (higherPrioNode != null)
                nearestNode = higherPrioNode;
        }

        if (nearestNode != null && nearestNode.walkable)
        {
            PathTarget().position = new Vector3(nearestNode.PosX, 0, nearestNode.PosZ);
        }


    }

    /// <summary>
    /// Making the body kinematic also stops FixedUpdate's steering until ResumeMovement.
    /// </summary>
    public void StopMovement()
    {
        myRigidbody.velocity = Vector3.zero;

        velocity = Vector3.zero;

        myRigidbody.isKinematic = true;
    }

    /// <summary>
    /// Returns true only if this call switched the body back from kinematic.
    /// </summary>
    public bool ResumeMovement()
    {
        if (!myRigidbody.isKinematic)
            return false;

        myRigidbody.isKinematic = false;
        return true;
    }

    public void TargetObject(Vector3 pos)
    {
        targetPoint = pos;
        targetingObject = true;
    }

    public void StopTargeting()
    {
        targetPoint = Vector3.zero;
        targetingObject = false;
    }

    public virtual bool AtWantedLocation()
    {
        return dstToPathTarget < Stats.maxDstToBeAtLocation;
    }

    /// <summary>
    /// Returns null until an AStarMovement has registered through aStar.
    /// </summary>
    public Transform PathTarget()
    {
        return aStar?.WanderTarget;
    }

    /// <summary>
    /// A path counts only if it has more than one look point.
    /// </summary>
    public bool HasPath()
    {
        return ((aStar.CurrentPath != null) && aStar.CurrentPath.lookPoints.Length > 1);
    }

    public void ActivateSteeringBehaviour(string name, bool on)
    {
        myVehicle.ToggleSteeringBehaviour(name, on);
    }

    public virtual void OnAIDisable()
    {
        aStar.OnAIDisabled();
    }

    public void CantGetPath()
    {
        thisAI.CantGetPath();
    }

    public void SetMinArriveSpeed(float speed)
    {
        myVehicle.SetMinArriveSpeed(speed);
    }
}
