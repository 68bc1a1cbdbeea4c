/*
 * Sends a chicken to a bath building's point, where it swims and pecks for 6 to 10 seconds before
 * going back to Wander. If it can't take the bath when the state starts, it goes straight back to
 * Wander.
 */
using UnityEngine;

public class TakeBath : IState
{
    #region Variables
    public static TakeBath instance = new TakeBath();

    public string NameID { get; } = "TakeBath";
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        // Undoes everything the bath set up, so leaving early through another state change leaves
        // no swim or flap animation, peck or target behind.
        ai.DisableAnimation("Swim");
        ai.DisableAnimation("IsFlapping");
        ai.StopPeck();
        ai.StopTargeting();
        ai.DeRegisterAIToHelper();
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        BuildingInScene b = ai.GetBuilding(AIInteractionEnum.TakeBath);

        // BeginAction decides whether this building can be used. When it refuses, the chicken
        // wanders instead and none of the timer or movement below is set.
        if (!ai.BeginAction(b))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai._timeToWait = Random.Range(6f, 10f);
        // changeState stays true while the chicken walks over, and TickState sets it false on
        // arrival.
        ai.changeState = true;

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        // The point's position is read again every tick, so the chicken keeps heading for wherever
        // the point is now.
        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);

        if (ai.AtWantedLocation())
        {
            // The swim set-up runs only when ReachActionTarget returns true, while pecking below
            // runs on every tick the chicken is at the spot.
            if (ai.ReachActionTarget())
            {
                ai.changeState = false;
                ai.StopMovement();
                ai.TargetObject();
                ai.EnableAnimation("Swim");
                ai.PlayEmote(EmoteType.Water, 0f);
            }

            // Dip and splash
            if (ai.Peck())
            {
                ai.EnableAnimation("IsFlapping");
            }
        }
        else if (!ai.Movement.HasPath())
        {
            ai.RequestPath();
        }

        // Once the timer set in StartState runs out, the chicken may show a happy emote and then
        // goes back to Wander.
        if (ai.WaitedLongEnough())
        {
            if (ai.DiceRoll(50))
            {
                ai.PlayEmote(EmoteType.Happy, 0f);
            }
            ai.ChangeState(Wander.instance);
        }
    }
    #endregion
}
