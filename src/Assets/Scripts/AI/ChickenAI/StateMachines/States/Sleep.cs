using UnityEngine;

public class Sleep : IState
{
    #region Variables
    public static Sleep instance = new Sleep();

    public string NameID { get; } = "Sleep";

    /// <summary>
    /// How close to the coop's door is close enough to go in
    /// </summary>
    private const float doorDistance = 1f;
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.StopTargeting();
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        ai.BeginAction(null);
        ai.changeState = false;

        BuildingInScene coop = ai.GetCoop();
        ai.SetTeamBuilding(coop);

        if (coop == null)
        {
            // No coop, nap on the spot
            ai.StopMovement();
            ai.ReachActionTarget();
            ai._timeToWait = Random.Range(20f, 40f);
            return;
        }

        HeadForDoor(ai, coop);
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        if (ai.toGoTo == null)
        {
            // Sleeping on the ground: up when it's day and we had our nap
            if (!IsNight() && ai.WaitedLongEnough())
            {
                ai.ChangeState(Wander.instance);
            }
            return;
        }

        WalkIntoCoop(ai);
    }

    /// <summary>
    /// Make for the coop's door, let through the coop's walls
    /// </summary>
    public static void HeadForDoor(ChickenAI ai, BuildingInScene coop)
    {
        Physics.IgnoreCollision(ai.GetComponent<Collider>(), coop.GetComponent<Collider>(), true);
        ai.Movement.MoveWanderTargetToLocation(DoorPosition(coop), true);
    }

    /// <summary>
    /// On the way to the coop's door (ai.toGoTo): in we go once there, else walk on
    /// </summary>
    public static void WalkIntoCoop(ChickenAI ai)
    {
        Vector3 door = DoorPosition(ai.toGoTo);
        door.y = ai.myTransform.position.y;

        // (Distances worked out here: we may have been sent here since the movement last updated)
        if (Vector3.Distance(ai.myTransform.position, door) < doorDistance || Vector3.Distance(ai.myTransform.position, ai.Movement.PathTarget().position) < doorDistance * 0.5f)
        {
            ai.EnterCoop();
            return;
        }

        if (!ai.Movement.HasPath())
        {
            ai.RequestPath();
        }
        ai.ResumeMovement();
    }

    public static Vector3 DoorPosition(BuildingInScene coop)
    {
        if (coop.chickenSpawnPoint != null)
        {
            return coop.chickenSpawnPoint.position;
        }
        return coop.transform.position;
    }

    private bool IsNight()
    {
        return WeatherHandler.instance != null && WeatherHandler.instance.AllWeather[WeatherHandler.instance.CurrentWeather].TimeOfDay == WeatherTimeOfDayProperties.Time.Night;
    }
    #endregion
}
