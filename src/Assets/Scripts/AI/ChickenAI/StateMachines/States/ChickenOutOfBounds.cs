/*
 * Flies a stray chicken back into bounds. StartState targets the walkable node nearest its
 * position at height 0, turns gravity off, switches to layer 15, raises maxForce and the arrival
 * tolerance and disables slowing down. TickState restores slowing down within 3 units and switches
 * to Wander on arrival. EndState then restores layer 10, gravity, slowDownDistance 3.5, maxForce 4
 * and tolerance 0.15.
 */
using UnityEngine;

public class ChickenOutOfBounds : IState
{
    public static ChickenOutOfBounds instance = new ChickenOutOfBounds();
    private string nameId = "OutOfBounds";

    public string NameID
    {
        get
        {
            return nameId;
        }
    }

    public void EndState(ChickenAI ai)
    {
        ai.gameObject.layer = 10;
        ai.Movement.Stats.slowDownDistance = 3.5f;
        ai.MyAnim.DisableAnimation("Fly");
        ai.Movement.myRigidbody.useGravity = true;
        ai.Movement.Stats.maxForce = 4f;
        ai.Movement.Stats.maxDstToBeAtLocation = .15f;
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        Node tempNode = GetNewNode(ai);
        ai.Movement.MoveWanderTargetToLocation(  new Vector3(tempNode.PosX, 0, tempNode.PosZ), false);
        // A value of -1 turns slowing down off until TickState sets 3.5 again within 3 units of
        // the target.
        ai.Movement.Stats.slowDownDistance = -1;
        ai.MyAnim.EnableAnimation("Fly");
        ai.ResumeMovement();
        ai.gameObject.layer = 15;
        ai.Movement.Stats.maxForce = 10f;
        ai.Movement.Stats.maxDstToBeAtLocation = .3f;
        ai.Movement.myRigidbody.useGravity = false;
    }

    private Node GetNewNode(ChickenAI ai)
    {
        ai.Movement.MoveWanderTargetToRandomLocation();
        // The node is taken from the chicken's own position, and StartState then overrides the
        // wander target with it.
        Node wanderNode = Grid.instance.NodeFromWorldPoint(ai.myTransform.position);
        return Grid.instance.GetClosestWalkableNode(wanderNode);
    }

    public void TickState(ChickenAI ai)
    {
        if(ai.Movement.dstToPathTarget < 3f)
        {
            ai.Movement.Stats.slowDownDistance = 3.5f;
        }
        if(ai.AtWantedLocation())
        {
            ai.ChangeState(Wander.instance);
        }
    }
}
