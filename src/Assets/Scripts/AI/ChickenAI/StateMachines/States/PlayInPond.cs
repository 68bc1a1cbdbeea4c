/*
 * Paddles a chicken from point to point of a pond, swimming at each for 1 to 2.5 seconds before
 * ContinueAction moves it on. currentInteractionObjectIndex is set to 0 both when the state starts
 * and when it ends, so each visit starts the index fresh.
 */
using UnityEngine;

public class PlayInPond : IState
{
    #region Variables
    public static PlayInPond instance = new PlayInPond();

    public string NameID { get; } = "PlayInPond";
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.DisableAnimation("Swim");
        ai.StopTargeting();
        ai.DeRegisterAIToHelper();
        ai.currentInteractionObjectIndex = 0;
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        ai.currentInteractionObjectIndex = 0;

        BuildingInScene b = ai.GetBuilding(AIInteractionEnum.PlayInPond);

        if (!ai.BeginAction(b))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai._timeToWait = Random.Range(1f, 2.5f);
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
                ai.EnableAnimation("Swim");
                if (ai.DiceRoll(30))
                {
                    ai.PlayEmote(EmoteType.Happy, 0f);
                }
            }

            // TickState never changes state itself; after each wait it only calls ContinueAction
            // with a new wait.
            if (ai.WaitedLongEnough())
            {
                // Paddle on to the next point (or get out)
                ai._timeToWait = Random.Range(1f, 2.5f);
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
