using UnityEngine;

public class Wander : IState
{
    #region Variables
    public static Wander instance = new Wander();

    public string NameID { get; } = "Wander";

    /// <summary>
    /// Time an action state gets at its building when it doesn't set its own (ChickenAI's default)
    /// </summary>
    private const float actionWaitTime = 5f;
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai._timeToWait = actionWaitTime;
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        // A chicken on its way out (pumpkin attack over) keeps going
        if (!ai.canChangeState && ai.currentState == LeaveFarm.instance.NameID)
        {
            ai.ForceState(LeaveFarm.instance);
            return;
        }

        ai.ToggleSteeringBehaviour("Arrive", true);
        ai.ToggleSteeringBehaviour("AStar", true);

        ai.StopTargeting();
        ai.ResetTimer();
        ai._timeToWait = Random.Range(1f, 3f);
        ai.changeState = true;

        ai.Movement.MoveWanderTargetToRandomLocation();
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
            }

            if (ai.WaitedLongEnough())
            {
                ai.ResetTimer();

                // Go do something, or pick the next spot to walk to
                if (ai.GetNextWanderLocation())
                {
                    return;
                }

                ai._timeToWait = Random.Range(1f, 3f);
                ai.ResumeMovement();
            }
        }
        else
        {
            if (!ai.Movement.HasPath())
            {
                ai.RequestPath();
            }
            ai.ResumeMovement();
        }
    }
    #endregion
}
