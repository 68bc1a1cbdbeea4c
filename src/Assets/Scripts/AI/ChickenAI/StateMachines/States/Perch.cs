/*
 * Walks a chicken to a perch point and perches it there. After a random 8 to 15 second stay it
 * ends the perch and gives the helper 3 seconds to bring it down, then returns it to Wander. The
 * phase is read from the chicken each tick: isPerching means up on the perch, a point with
 * movingBack set means on the way down, and anything else means still walking there. EndState, if
 * the chicken is still up or parented to the point, puts the point back at its rest position,
 * frees the point and reparents the chicken under the AI manager.
 */
using UnityEngine;

public class Perch : IState
{
    #region Variables
    public static Perch instance = new Perch();

    public string NameID { get; } = "Perch";

    /// <summary>
    /// Time the helper gets to bring us down before we just drop
    /// </summary>
    private const float timeToGetDown = 3f;
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        AIInteractionPoint point = ai.CurrentInteractionPoint;

        // Stopped while still up: put the point and us straight back on the ground
        if (ai.isPerching || (point != null && ai.myTransform.parent == point.transform))
        {
            ai.EndPerch();
            if (point != null)
            {
                point.transform.position = point.thisInteractionPoint;
                point.beingUsed = false;
            }
            ai.myTransform.parent = AIManager.AIManagerTransform();
        }

        // Gravity is switched on however the state ends, even if the chicken never perched.
        ai.Movement.myRigidbody.useGravity = true;
        ai.DisableAnimation("IsFlapping");
        ai.StopTargeting();
        ai.DeRegisterAIToHelper();
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        BuildingInScene b = ai.GetBuilding(AIInteractionEnum.Perch);

        if (!ai.BeginAction(b))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai._timeToWait = Random.Range(8f, 15f);
        ai.changeState = true;

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        if (ai.isPerching)
        {
            if (ai.ReachActionTarget())
            {
                ai.changeState = false;
                ai.PlayEmote(EmoteType.Happy, 1f);
            }

            if (ai.WaitedLongEnough())
            {
                // Hop down, the helper carries us back to the ground
                ai.EndPerch();
                // Restarting the timer with the short wait makes the next WaitedLongEnough measure
                // only the descent: 3 seconds, not what was left of the stay.
                ai.ResetTimer();
                ai._timeToWait = timeToGetDown;
            }
            return;
        }

        if (ai.CurrentInteractionPoint != null && ai.CurrentInteractionPoint.movingBack)
        {
            // On the way down
            ai.ReachActionTarget();
            // The chicken counts as down once it is no longer a child of the point; the 3 seconds
            // are a fallback.
            if (ai.myTransform.parent != ai.CurrentInteractionPoint.transform || ai.WaitedLongEnough())
            {
                ai.ChangeState(Wander.instance);
            }
            return;
        }

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);

        if (ai.AtWantedLocation())
        {
            ai.BeginPerch();
        }
        else
        {
            if (!ai.Movement.HasPath())
            {
                ai.RequestPath();
            }
            ai.ResumeMovement();
        }
    }
    #endregion
}
