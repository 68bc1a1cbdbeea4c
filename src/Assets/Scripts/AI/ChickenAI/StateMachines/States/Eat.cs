/*
 * Sends a chicken to an eating building's point and has it peck there until its random 5 to 8
 * second wait runs out or the building is drained, then hands it back to Wander. The one shared
 * instance keeps no per-chicken data; everything lives on the ChickenAI, and EndState undoes the
 * targeting, helper registration and pecking.
 */
using UnityEngine;

public class Eat : IState
{
    #region Variables
    private string _name = "Eat";

    public static Eat instance = new Eat();
    #endregion
    #region Properties

    public string NameID
    {
        get
        {
            return _name;
        }
    }

    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.StopTargeting();
        ai.DeRegisterAIToHelper();
        ai.StopPeck();
    }

    public void StartState(ChickenAI ai)
    {
        ai.ToggleSteeringBehaviour("Arrive", true);
        ai.ToggleSteeringBehaviour("AStar", true);

        BuildingInScene b = ai.GetBuilding(AIInteractionEnum.Eat);

        // With no usable building or point it goes straight to Wander and skips the path setup
        // below.
        if (!ai.BeginAction(b))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai._timeToWait = Random.Range(5f, 8f);
        ai.changeState = true;

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        if (ai.AtWantedLocation())
        {
            // A drained building ends the meal with an angry emote before any pecking.
            if (ai.toGoTo != null && ai.toGoTo.thisBuilding.CompletelyDrained())
            {
                ai.PlayEmote(EmoteType.Angry, 0f);
                ai.ChangeState(Wander.instance);
                return;
            }

            if (ai.ReachActionTarget())
            {
                ai.changeState = false;
                ai.StopMovement();
                ai.TargetObject();
                ai.PlayEmote(EmoteType.Happy, 0f);
            }

            ai.Peck();
        }
        else if (!ai.Movement.HasPath())
        {
            ai.RequestPath();
        }

        // This is checked whether or not the chicken has arrived, so the wait also caps a long
        // walk.
        if (ai.WaitedLongEnough())
        {
            ai.ChangeState(Wander.instance);
        }
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    #endregion
}
