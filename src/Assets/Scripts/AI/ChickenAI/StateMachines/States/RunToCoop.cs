/*
 * Sends a startled chicken running, flapping, with higher speed and force and a shorter time to
 * reach target speed. It heads for its coop door, and each tick Sleep.WalkIntoCoop drives it. With
 * no coop it runs between random spots for 6 seconds and then goes back to Wander. EndState sets
 * speed 1, force 4 and a time to target speed of 1.25, which are fixed values rather than whatever
 * was set before.
 */
using UnityEngine;

public class RunToCoop : IState
{
    #region Variables
    /// <summary>
    /// The shared instance is named runToCoop, not instance as in the other states.
    /// </summary>
    public static RunToCoop runToCoop = new RunToCoop();

    public string NameID { get; } = "RunToCoop";
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.Movement.Stats.currentSpeed = 1f;
        ai.Movement.Stats.maxForce = 4f;
        ai.Movement.Stats.timeToReachTargetSpeed = 1.25f;
        ai.DisableAnimation("IsFlapping");
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        ai.BeginAction(null);
        ai.changeState = false;

        ai.PlayEmote(EmoteType.Exclaim, 0f);
        ai.EnableAnimation("IsFlapping");
        ai.Movement.Stats.currentSpeed = 2.5f;
        ai.Movement.Stats.maxForce = 6f;
        ai.Movement.Stats.timeToReachTargetSpeed = 0.5f;

        BuildingInScene coop = ai.GetCoop();
        ai.SetTeamBuilding(coop);

        if (coop == null)
        {
            ai.Movement.MoveWanderTargetToRandomLocation();
            ai.ReachActionTarget();
            ai._timeToWait = 6f;
        }
        else
        {
            Sleep.HeadForDoor(ai, coop);
        }

        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        // toGoTo decides the branch, and a chicken with nowhere to go keeps running about.
        if (ai.toGoTo == null)
        {
            // Nowhere to hide, run about until we calm down
            if (ai.WaitedLongEnough())
            {
                ai.ChangeState(Wander.instance);
                return;
            }
            if (ai.AtWantedLocation())
            {
                ai.Movement.MoveWanderTargetToRandomLocation();
                ai.RequestPath();
            }
            return;
        }

        Sleep.WalkIntoCoop(ai);
    }
    #endregion
}
