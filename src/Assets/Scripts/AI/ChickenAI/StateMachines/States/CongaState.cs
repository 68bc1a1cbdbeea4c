/*
 * Keeps a chicken in a conga line run by CongaEvent, which supplies each chicken's buddy, and has
 * it follow that buddy with separation, alignment and velocity matching on. The leader stops at
 * each reached location and picks a random new one, while followers keep requesting paths and
 * resume their buddy's movement when they reach it. Every tick returns to Wander once the event is
 * inactive; EndState unregisters from the event and restores steering and stats.
 */
using UnityEngine;

public class CongaState : IState
{
    #region Variables
    public static CongaState instance = new CongaState();
    public string nameID = "Conga";
    #endregion
    #region Properties
    public string NameID
    {
        get
        {
            return nameID;
        }
    }
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        CongaEvent.instance.UnRegisterAI(ai);

        ai.LeaveGroup();
        ai.SetBuddy(null);

        ai.Movement.ActivateSteeringBehaviour("Sepperation", true);
        ai.Movement.ActivateSteeringBehaviour("Allignment", true);
        ai.Movement.ActivateSteeringBehaviour("MatchVelocity", false);

        ai.Movement.SetMinArriveSpeed(2f);

        ai.Movement.Stats.maxForce = 4f;
        ai.Movement.Stats.maxDstToBeAtLocation = 0.15f;
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {
        
    }

    public void StartState(ChickenAI ai)
    {
      
            ai.BeginAction(null);

            ai.ResumeMovement();

            ai.Movement.ActivateSteeringBehaviour("Cohesion", false);
            ai.Movement.ActivateSteeringBehaviour("Sepperation", true);
            ai.Movement.ActivateSteeringBehaviour("Allignment", true);
            ai.Movement.ActivateSteeringBehaviour("MatchVelocity", true);

            // Non-leaders get a minimum arrive speed of 1 instead of the 2 that EndState restores.
            if (!ai.Movement.Group.isLeader)
            {
                ai.Movement.SetMinArriveSpeed(1f);
            }

            ai.Movement.Stats.maxDstToBeAtLocation = .25f;
            ai.buddyChicken = CongaEvent.instance.GetBuddy(ai);
            // The follow position and path are requested only for a non-kinematic rigidbody;
            // otherwise the first tick sets the follow position.
            if (!ai.Movement.myRigidbody.isKinematic)
            {
                ai.UpdateFollowPosition(ai.buddyChicken);
                ai.RequestPath();
            }

            ai.changeState = false;

    }

    public void TickState(ChickenAI ai)
    {
        if(!CongaEvent.instance.IsActive())
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        // The follow position is updated every tick, for the leader too.
        ai.UpdateFollowPosition(ai.buddyChicken);

        if (ai.MyGroup.isLeader)
        {
            if (ai.AtWantedLocation())
            {
                ai.StopMovement();
                ai.Movement.MoveWanderTargetToRandomLocation();
            }
            else
            {
               
                ai.UpdateFollowPosition(ai.buddyChicken);
                ai.RequestPath();
                ai.ResumeMovement();
            }
        }
        else
        {
            if(ai.AtWantedLocation())
            {
                if(ai.ReachActionTarget())
                {
                    // Reaching the target restarts the buddy's movement, which the leader stops at
                    // each arrival.
                    ai.buddyChicken.ResumeMovement();
                }
            }
            else
            {
                ai.RequestPath();
                ai.ResumeMovement();
            }
        }
    }
    #endregion
}
