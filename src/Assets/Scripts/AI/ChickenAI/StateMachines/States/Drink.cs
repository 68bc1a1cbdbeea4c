/*
 * Sends a chicken to a drink point: StartState enables Arrive and AStar steering, reserves a Drink
 * building through BeginAction or falls back to Wander, and paths to the point. At the point the
 * chicken pecks each tick, stops and shows a water emote once ReachActionTarget passes, and leaves
 * with an angry emote if the building is completely drained. After the wait it returns to Wander,
 * and EndState stops targeting and pecking and deregisters it from the helper.
 */
using UnityEngine;

public class Drink : IState
{
    #region Variables
    private string _name = "Drink";

    public static Drink instance = new Drink();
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

        BuildingInScene b = ai.GetBuilding(AIInteractionEnum.Drink);

        if (!ai.BeginAction(b))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai.changeState = true;

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {

        if (ai.AtWantedLocation())
        {
            // The drained check comes before drinking, so an empty building ends the state on
            // arrival.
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
                ai.PlayEmote(EmoteType.Water, 0f);
            } 

            // Peck runs every tick at the location, whether or not ReachActionTarget has passed.
            ai.Peck();
        }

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
