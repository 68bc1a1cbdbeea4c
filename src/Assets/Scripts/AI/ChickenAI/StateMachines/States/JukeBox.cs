/*
 * Walks a chicken to the jukebox's point and dances there, with random dance emotes, until its 8
 * to 12 second wait runs out, then returns it to Wander. EndState stops the dance animation, the
 * targeting and the helper registration.
 */
using UnityEngine;

public class JukeBox : IState
{
    #region Variables
    public static JukeBox instance = new JukeBox();

    public string NameID { get; } = "JukeBox";
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.DisableAnimation("Dance");
        ai.StopTargeting();
        ai.DeRegisterAIToHelper();
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        BuildingInScene b = ai.GetBuilding(AIInteractionEnum.JukeBox);

        if (!ai.BeginAction(b))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai._timeToWait = Random.Range(8f, 12f);
        ai.changeState = true;

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        // The target is set from the point every tick, unlike Eat, which sets it once at the
        // start.
        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);

        if (ai.AtWantedLocation())
        {
            if (ai.ReachActionTarget())
            {
                ai.changeState = false;
                ai.StopMovement();
                ai.TargetObject();
                // The int overload of Random.Range excludes the top value, so DanceNum is 0 or 1.
                ai.MyAnim.SetAnimatorFloat("DanceNum", Random.Range(0, 2));
                ai.EnableAnimation("Dance");
            }

            if (ai.CheckDanceEmote())
            {
                ai.PlayDanceEmote();
            }
        }
        else if (!ai.Movement.HasPath())
        {
            ai.RequestPath();
        }

        // The wait also runs while walking, so a slow arrival cuts the dance short or skips it.
        if (ai.WaitedLongEnough())
        {
            ai.ChangeState(Wander.instance);
        }
    }
    #endregion
}
