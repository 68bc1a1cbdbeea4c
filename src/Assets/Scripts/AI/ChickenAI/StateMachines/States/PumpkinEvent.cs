using UnityEngine;

public class PumpkinEvent : IState
{
    #region Variables
    public static PumpkinEvent instance = new PumpkinEvent();

    public string NameID { get; } = "PumpkinEvent";

    /// <summary>
    /// Close enough to a pumpkin to peck it (they grow up to a couple of units wide)
    /// </summary>
    private const float peckDistance = 1.75f;
    /// <summary>
    /// Time of pecking to smash a pumpkin
    /// </summary>
    private const float peckTime = 3f;
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.StopTargeting();
        ai.StopPeck();
        ai.DisableAnimation("IsFlapping");
        ai.Movement.Stats.currentSpeed = 1f;
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        // A chicken on its way out doesn't stay for the fight
        if (!ai.canChangeState && ai.currentState == LeaveFarm.instance.NameID)
        {
            ai.ForceState(LeaveFarm.instance);
            return;
        }

        ai.BeginAction(null);
        ai.changeState = false;
        ai._timeToWait = peckTime;

        ai.Movement.Stats.currentSpeed = 2f;
        ai.EnableAnimation("IsFlapping");
        ai.PlayEmote(EmoteType.Angry, Random.Range(0f, 0.5f));

        ai.Movement.MoveWanderTargetToRandomLocation();
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        if (!PumpkinAttackEvent.instance.IsActive())
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        GameObject pumpkin = PumpkinAttackEvent.instance.GetClosestPumpkin(ai.myTransform.position);

        if (pumpkin == null)
        {
            // Nothing to smash yet, run about
            ai.StopTargeting();
            if (ai.AtWantedLocation())
            {
                ai.Movement.MoveWanderTargetToRandomLocation();
                ai.RequestPath();
            }
            ai.ResumeMovement();
            return;
        }

        Vector3 pos = pumpkin.transform.position;
        pos.y = ai.myTransform.position.y;

        float dst = Vector3.Distance(ai.myTransform.position, pos);

        // At the pumpkin, or as close as its node lets us get
        if (dst < peckDistance || (ai.AtWantedLocation() && dst < peckDistance * 2f))
        {
            ai.StopMovement();
            ai.TargetObject(pumpkin);
            ai.ReachActionTarget();
            ai.Peck();

            if (ai.WaitedLongEnough())
            {
                PumpkinScript p = pumpkin.GetComponent<PumpkinScript>();
                if (p != null && !p.isDead)
                {
                    p.TakeDamage();
                    ai.PlayEmote(EmoteType.Happy, 0f);
                }
                ai.ResetTimer();
                ai.StopPeck();
                ai.ResumeMovement();
            }
            return;
        }

        // The pumpkin's node isn't walkable, go to the closest one that is
        ai.StopTargeting();
        ai.Movement.MoveWanderTargetToLocation(pumpkin.transform.position, true);
        ai.RequestPath();
        ai.ResumeMovement();
    }
    #endregion
}
