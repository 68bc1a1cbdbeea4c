/*
 * Joins a chicken to a group with a buddy for 8 to 15 seconds, with Cohesion and Allignment
 * steering on for that time. The leader wanders to random spots. The others refresh their follow
 * position every tick, stop to face the buddy once there, and walk again when it moves off.
 * EndState leaves the group, drops the buddy and switches both steering behaviours back off.
 */
using UnityEngine;

public class FollowChicken : IState
{
    #region Variables
    public static FollowChicken instance = new FollowChicken();

    public string NameID { get; } = "FollowChicken";
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.LeaveGroup();
        ai.SetBuddy(null);
        ai.StopTargeting();
        ai.Movement.ActivateSteeringBehaviour("Cohesion", false);
        ai.Movement.ActivateSteeringBehaviour("Allignment", false);
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        // Without a group there is nothing to follow, so the chicken goes back to Wander before
        // any steering is turned on.
        if (!ai.AssignGroup())
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai.Movement.ActivateSteeringBehaviour("Cohesion", true);
        ai.Movement.ActivateSteeringBehaviour("Allignment", true);

        ai.BeginAction(null);
        ai.ReachActionTarget();
        ai._timeToWait = Random.Range(8f, 15f);
        ai.changeState = true;

        ai.PlayEmote(EmoteType.Love, Random.Range(0f, 0.5f));

        ai.UpdateFollowPosition();
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        // The state ends when the wait runs out, when the group is gone, or when the buddy is
        // missing or inactive.
        if (ai.WaitedLongEnough() || ai.MyGroup.ThisAIsGroup() == null || ai.buddyChicken == null || !ai.buddyChicken.gameObject.activeInHierarchy)
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        if (ai.MyGroup.isLeader)
        {
            // We lead, the buddy tags along
            if (ai.AtWantedLocation())
            {
                ai.Movement.MoveWanderTargetToRandomLocation();
                ai.RequestPath();
            }
            ai.ResumeMovement();
            return;
        }

        // Only followers reach this point, and they refresh their follow position every tick
        // before the arrival test.
        ai.UpdateFollowPosition();

        if (ai.AtWantedLocation())
        {
            ai.StopMovement();
            ai.TargetBuddy();
        }
        else
        {
            ai.StopTargeting();
            ai.ResumeMovement();
            if (!ai.Movement.HasPath())
            {
                ai.RequestPath();
            }
        }
    }
    #endregion
}
