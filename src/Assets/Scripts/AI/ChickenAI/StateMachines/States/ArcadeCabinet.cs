/*
 * A single shared instance serves every chicken, so all per-chicken data lives on the ChickenAI.
 * StartState reserves a cabinet through BeginAction and falls back to Wander if that fails.
 * TickState keeps steering to the point, stops and targets on arrival, asks again for a lost path,
 * and leaves once WaitedLongEnough passes, with _timeToWait set to 8.
 */
using UnityEngine;

/// <summary>
/// nameID: "ArcadeCabinet"
/// 
/// Game: Enter
/// AI: Check AIInteractionEnum,  ArcadeCabinet, is being used. If not "Wander"
/// Then, the ai moves to the location, once there, it stops moving and simulates "playing" 
/// </summary>
public class ArcadeCabinet : IState {

    #region Variables
    public static ArcadeCabinet instance = new ArcadeCabinet();

    private string nameID = "ArcadeCabinet";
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
        // Turns off the talk animation that TickState switches on at the point, however the state
        // ends.
        ai.ToggleTalkAnimation(false);
    }
    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        BuildingInScene b = ai.GetBuilding(AIInteractionEnum.ArcadeCabinet);

        if (!ai.BeginAction(b))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai._timeToWait = 8f;
        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        ai.changeState = true;
        ai.ResumeMovement();
        ai.RequestPath();
        
    }

    public void TickState(ChickenAI ai)
    {

        // The target is refreshed every tick, so a point that moves is still followed.
        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        if (ai.AtWantedLocation())
        {
            if (ai.ReachActionTarget())
            {
                ai.StopMovement();
                ai.changeState = false;
                ai.TargetObject();
            }

            // Talk is switched on every tick at the location, even before ReachActionTarget
            // passes.
            ai.ToggleTalkAnimation(true);
        }
        else
        {
            if (!ai.Movement.HasPath())
            {
                ai.RequestPath();
            }
        }
        

        if (ai.WaitedLongEnough())
        {
            ai.ChangeState(Wander.instance);
        }

    }
    #endregion
}
