/*
 * Sends a single chicken out of the farm through a gate point. StartState drops its action, group
 * and buddy, then tries to take a gate point. Each TickState re-aims the wander target at that
 * point and calls LeftFarm once the chicken is within maxDstToBeAtLocation. GroupLeaveFarm also
 * runs this TickState for leaders, lone chickens and followers near the gate.
 */
using UnityEngine;

public class LeaveFarm : IState
{
    #region Variables
    public static LeaveFarm instance = new LeaveFarm();

    public string NameID { get; } = "LeaveFarm";
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.StopTargeting();
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        ai.BeginAction(null);
        ai.changeState = false;
        ai.LeaveGroup();
        ai.SetBuddy(null);
        ai.StopTargeting();

        ai.PlayEmote(EmoteType.Annoyed, 0f);

        // If no point is got here, TickState asks again each tick.
        if (ai.StartLeavingFarm())
        {
            ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        }
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        // The gate's points may all be taken, keep asking
        if (ai.currentPoint == null && !ai.StartLeavingFarm())
        {
            return;
        }

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);

        // (Worked out here: we may have been sent here since the movement last updated)
        if (Vector3.Distance(ai.myTransform.position, ai.GetPointPosition()) < ai.Movement.Stats.maxDstToBeAtLocation)
        {
            ai.LeftFarm();
            // Return so no path is requested for a chicken that has left.
            return;
        }

        if (!ai.Movement.HasPath())
        {
            ai.RequestPath();
        }
        ai.ResumeMovement();
    }
    #endregion
}
