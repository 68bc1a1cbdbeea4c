/*
 * Moves a chicken from point to point of a park building. At each point it flaps and pecks for 2
 * to 4 seconds, then a DiceRoll(30) either sends it back to Wander or lets ContinueAction take it
 * on to the next point with a fresh wait. EndState stops the pecking, flapping, targeting and
 * helper registration.
 */
using UnityEngine;

public class PlayInPark : IState
{
    #region Variables
    public static PlayInPark instance = new PlayInPark();

    public string NameID { get; } = "PlayInPark";
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.StopPeck();
        ai.DisableAnimation("IsFlapping");
        ai.StopTargeting();
        ai.DeRegisterAIToHelper();
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        BuildingInScene b = ai.GetBuilding(AIInteractionEnum.PlayInPark);

        if (!ai.BeginAction(b))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai._timeToWait = Random.Range(2f, 4f);
        ai.changeState = true;

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        if (ai.AtWantedLocation())
        {
            if (ai.ReachActionTarget())
            {
                ai.StopMovement();
                ai.EnableAnimation("IsFlapping");
                if (ai.DiceRoll(40))
                {
                    ai.PlayEmote(EmoteType.Happy, 0f);
                }
            }

            ai.Peck();

            if (ai.WaitedLongEnough())
            {
                if (ai.DiceRoll(30))
                {
                    ai.ChangeState(Wander.instance);
                    // This return matters: ChangeState has already ended this state, so nothing
                    // below may run for it.
                    return;
                }

                // Off to the next spot of the park
                ai.StopPeck();
                ai._timeToWait = Random.Range(2f, 4f);
                ai.ContinueAction();
                ai.ResumeMovement();
            }
        }
        else if (!ai.Movement.HasPath())
        {
            ai.RequestPath();
        }
    }
    #endregion
}
