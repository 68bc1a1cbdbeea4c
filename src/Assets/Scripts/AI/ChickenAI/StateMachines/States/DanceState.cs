/*
 * Runs a group dance driven by ChickenDance: each member walks to its dance position, stops facing
 * the group leader and, once everyone is ready, dances when CheckDanceSync allows it. The leader
 * starts the dance with BeginDance and, after each wait when useBox is off, hands leadership to a
 * random member and takes a new position. Every tick leaves for Wander when the group, its leader
 * or the event is gone. EndState ends the event if this chicken leads, then leaves the group and
 * unregisters.
 */
using UnityEngine;

public class DanceState : IState
{
    #region Variables
    public static DanceState instace = new DanceState();

    public string NameID { get; } = "DanceState";

    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        if(ai.MyGroup.isLeader)
        {
            if (ChickenDance.instance.IsActive())
            {
                ChickenDance.instance.EndEvent();
            }
        }
        ai.DisableAnimation("Dance");
        ai.LeaveGroup();
        ai.StopTargeting();
        ChickenDance.instance.UnRegisterAI(ai);
    }

    /// <summary>
    /// For any collider, on enter or exit alike, this turns cohesion and alignment off and sets
    /// slowDownDistance to 5.
    /// </summary>
    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {
        ai.Movement.ActivateSteeringBehaviour("Cohesion", false);
        ai.Movement.ActivateSteeringBehaviour("Allignment", false);

        ai.Movement.Stats.slowDownDistance = 5f;
    }


    public void StartState(ChickenAI ai)
    {

        ai.Movement.MoveWanderTargetToLocation(ChickenDance.instance.GetDancePosition(ai), false);
        // The old path is cleared before a path to the dance position is requested.
        ai.Movement.aStar.RemovePath();
        ai.Movement.ActivateSteeringBehaviour("Cohesion", true);
        ai.Movement.ActivateSteeringBehaviour("Allignment", true);
        ai._timeReachTarget = 5f;
        ai.RequestPath();
        ai.BeginAction(null);

    }

    public void TickState(ChickenAI ai)
    {
        if(ai.MyGroup.ThisAIsGroup() == null || ai.MyGroup.ThisAIsGroup().info.leader == null || !ChickenDance.instance.IsActive() )
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        // The dance position is refreshed only while ChickenDance has a location.
        if (ChickenDance.instance.hasLocation)
        {
            ai.Movement.MoveWanderTargetToLocation(ChickenDance.instance.GetDancePosition(ai), false);
        }
        

        if (!ai.AtWantedLocation())
        {
            ai.ResumeMovement();

            // Away from the wanted location, a path is requested again when there is none or A*
            // reports it is already at its location.
            if (!ai.Movement.HasPath() || ai.Movement.aStar.atLocation)
            {
                ai.RequestPath();
            }
        }

        if (ai.AtWantedLocation())
        {
            ai.StopMovement();
            ai.TargetObject(ai.MyGroup.ThisAIsGroup().info.leader.gameObject);
            ai.changeState = false;

            if (ChickenDance.instance.EveryoneReady())
            {
                

                if (ai.ReachActionTarget())
                {
                    if (!ChickenDance.instance.dancing && ai.MyGroup.isLeader)
                    {
                        ChickenDance.instance.BeginDance();
                    }
                    // The int Random.Range excludes its maximum, so DanceNum becomes 0 or 1.
                    ai.MyAnim.SetAnimatorFloat("DanceNum", Random.Range(0, 2));
                }
                
                if (ChickenDance.instance.CheckDanceSync(ai))
                {
                    ai.EnableAnimation("Dance");
                }

                if (ai.CheckDanceEmote())
                {
                    ai.PlayDanceEmote();
                }
            }
            
            if(ai.WaitedLongEnough())
            {
                if (ai.MyGroup.isLeader && !ChickenDance.instance.useBox)
                {
                    // The random index runs from 0 to Count - 1 and can pick the current leader
                    // again.
                    GroupManagement.ChangeLeader(ai.MyGroup.ThisAIsGroup(), ai.MyGroup.ThisAIsGroup().info.inGroup[Random.Range(0, ai.MyGroup.ThisAIsGroup().info.inGroup.Count)]);
                    ai.Movement.MoveWanderTargetToLocation(ChickenDance.instance.GetDancePosition(ai), false);
                    ai.DisableAnimation("Dance");
                }
                // This runs for every member whose wait has elapsed, leader or not.
                ai.BeginAction(null);
            }
        }

    }
    #endregion
}
