/*
 * Pairs two chickens: the group leader wanders to a random spot while the other follows, pecks on
 * reaching it, nips it and runs away. StartState finds a buddy if there is none, links the buddy
 * back, switches it into this same state and forces a two-member group; a missing or busy buddy
 * sends the chicken to Wander. EndState leaves the group, clears the buddy, targeting, nip and
 * peck, and turns cohesion and alignment off.
 */
using UnityEngine;

public class BiteChicken : IState
{
    #region Variables
    public static BiteChicken instance = new BiteChicken();

    public string NameID { get; } = "BiteChicken";

    #endregion
    #region Functions
    public void EndState(ChickenAI ai)
    {
        ai.LeaveGroup();
        ai.SetBuddy(null);
        ai.StopTargeting();
        ai.Movement.ActivateSteeringBehaviour("Cohesion", false);
        ai.Movement.ActivateSteeringBehaviour("Allignment", false);
        ai.StopNip();
        ai.StopPeck();
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {
        
    }

    public void StartState(ChickenAI ai)
    {
        if(!ai.HasBuddy())
        {
            ai.FindBuddy();
            if(!ai.HasBuddy())
            {
                ai.ChangeState(Wander.instance);
                return;
            }

            // The back-link is set before the buddy's ChangeState, so the buddy's StartState
            // begins with buddyChicken already pointing here.
            if(!ai.buddyChicken.IsBusy())
            {
                ai.buddyChicken.buddyChicken = ai;
                ai.buddyChicken.ChangeState(instance);
                GroupManagement.ForceMakeGroup(new ChickenAI[]{ ai, ai.buddyChicken});
            }
            else
            {
                ai.ChangeState(Wander.instance);
                return;
            }
        }
        

        // Non-leaders follow their buddy with cohesion and alignment on; the leader just heads for
        // a random location.
        if(!ai.MyGroup.isLeader)
        {
            ai.Movement.ActivateSteeringBehaviour("Cohesion", true);
            ai.Movement.ActivateSteeringBehaviour("Allignment", true);
            ai.UpdateFollowPosition(ai.buddyChicken);
            ai.ResumeMovement();
        }
        else
        {
            ai.Movement.MoveWanderTargetToRandomLocation();
            ai.ResumeMovement();
        }

        // BeginAction gets no building here; the 8 in _timeToWait is checked only in the follower
        // branch of TickState.
        ai._timeToWait = 8f;
        ai.BeginAction(null);
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        if(ai.MyGroup.isLeader)
        {
            // The leader drops to Wander once the group is gone or down to one member.
            if(ai.MyGroup.ThisAIsGroup() == null || ai.MyGroup.ThisAIsGroup().info.inGroup.Count <= 1)
            {
                ai.ChangeState(Wander.instance);
                return;
            }

            // Once nipped, the leader heads toward the follower's position.
            if(ai.nipped)
            {
                ai.Movement.MoveWanderTargetToLocation(ai.buddyChicken.myTransform.position, false);
            }
            if(ai.AtWantedLocation())
            {
                if(ai.ReachActionTarget())
                {
                    ai.StopMovement();
                }
            }
            else
            {
                ai.ResumeMovement();
            }
           
        }

        else
        {
            // The follower tracks its buddy only until the buddy has been nipped.
            if(!ai.buddyChicken.nipped)
            {
                ai.UpdateFollowPosition(ai.buddyChicken);
            }

            // The follower's timeout sends both chickens back to Wander.
            if(ai.WaitedLongEnough())
            {
                ai.buddyChicken.ChangeState(Wander.instance);
                ai.ChangeState(Wander.instance);
                return;
            }
           
            if(ai.AtWantedLocation())
            {
                ai.TargetBuddy();
                if(ai.ReachActionTarget())
                {
                    // On reaching the target, the path is cleared, the chicken pecks and stops,
                    // the buddy is marked nipped and this chicken runs away.
                    ai.Movement.aStar.RemovePath();
                    ai.Peck();
                    ai.StopMovement();
                    ai.buddyChicken.GotNipped();
                    ai.RunAway();
                }

                // After the nip, the follower's target moves to a random spot.
                if(ai.buddyChicken.nipped)
                {
                    ai.Movement.MoveWanderTargetToRandomLocation();
                }
            }
            else
            {
                if (!ai.Movement.HasPath())
                {
                    ai.RequestPath();
                }
                ai.StopTargeting();
                ai.ResumeMovement();
            }
        }
    }

    #endregion
}
