/*
 * Takes a chicken out of its coop by putting it at the coop's door and setting it flapping toward
 * a random spot. It returns to Wander once it has arrived more than 2 units from the door, or once
 * 5 seconds have passed. EndState turns collisions between the chicken and the coop back on only
 * if the chicken is by then more than clearDistance from the door.
 */
using UnityEngine;

public class ExitCoop : IState
{
    #region Variables
    public static ExitCoop instance = new ExitCoop();

    public string NameID { get; } = "ExitCoop";

    /// <summary>
    /// How far from the door the chicken is out of the coop
    /// </summary>
    private const float clearDistance = 2f;
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.DisableAnimation("IsFlapping");

        // Out and clear of the coop, it is solid again
        if (ai.toGoTo != null && Vector3.Distance(ai.myTransform.position, Sleep.DoorPosition(ai.toGoTo)) > clearDistance)
        {
            Physics.IgnoreCollision(ai.GetComponent<Collider>(), ai.toGoTo.GetComponent<Collider>(), false);
        }
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        ai.BeginAction(null);

        BuildingInScene coop = ai.GetCoop();
        if (coop != null)
        {
            ai.BeginExitCoop();
            ai.SetTeamBuilding(coop);
            // The chicken is placed at the door directly, not walked there.
            ai.myTransform.position = Sleep.DoorPosition(coop);
        }

        ai.ReachActionTarget();
        ai._timeToWait = 5f;
        ai.changeState = false;

        ai.EnableAnimation("IsFlapping");
        ai.Movement.MoveWanderTargetToRandomLocation();
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        bool clear = ai.toGoTo == null || Vector3.Distance(ai.myTransform.position, Sleep.DoorPosition(ai.toGoTo)) > clearDistance;

        // Example: arriving 1.5 units from the door is not clear, so only the 5 second limit ends
        // the state.
        if ((clear && ai.AtWantedLocation()) || ai.WaitedLongEnough())
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        if (!ai.Movement.HasPath())
        {
            ai.RequestPath();
        }
        ai.ResumeMovement();
    }
    #endregion
}
