using UnityEngine;

public class GroupLeaveFarm : IState
{
    #region Variables
    public static GroupLeaveFarm instance = new GroupLeaveFarm();

    public string NameID { get; } = "GroupLeaveFarm";

    /// <summary>
    /// Followers this close to the gate stop following and walk out
    /// </summary>
    private const float gateDistance = 2f;
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.StopTargeting();
        ai.Movement.ActivateSteeringBehaviour("Cohesion", false);
        ai.Movement.ActivateSteeringBehaviour("Allignment", false);
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        ai.canChangeState = false;
        ai.BeginAction(null);
        ai.changeState = false;
        ai.StopTargeting();

        ai.Movement.ActivateSteeringBehaviour("Cohesion", true);
        ai.Movement.ActivateSteeringBehaviour("Allignment", true);

        ai.StartLeavingFarm();
        ai.ResumeMovement();
    }

    public void TickState(ChickenAI ai)
    {
        if (ai.currentPoint == null && !ai.StartLeavingFarm())
        {
            return;
        }

        // The one ahead of us is gone already
        if (ai.buddyChicken != null && !ai.buddyChicken.gameObject.activeInHierarchy)
        {
            ai.SetBuddy(null);
        }

        if (ai.MyGroup.ThisAIsGroup() == null || ai.MyGroup.isLeader || Vector3.Distance(ai.myTransform.position, ai.GetPointPosition()) <= gateDistance)
        {
            // Leading, alone or at the gate: out the way a chicken leaving on its own goes
            LeaveFarm.instance.TickState(ai);
            return;
        }

        ai.UpdateFollowPosition();
        if (!ai.Movement.HasPath())
        {
            ai.RequestPath();
        }
        ai.ResumeMovement();
    }
    #endregion
}
