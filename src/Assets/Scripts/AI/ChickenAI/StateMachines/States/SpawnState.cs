using UnityEngine;

public class SpawnState : IState
{
    #region Variables
    public static SpawnState instance = new SpawnState();

    public string NameID { get; } = "Spawn";

    /// <summary>
    /// How long a chicken nobody is looking at stays on its spawn point
    /// </summary>
    private const float spawnTime = 2f;
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.DisableAnimation("IsFlapping");
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        // endSpawnState isn't cleared: the hatch info may already have been put away (skipped hatch animations)
        ai.StopMovement();
        ai.BeginAction(null);
        ai.ReachActionTarget();
        ai._timeToWait = spawnTime;
        ai.changeState = false;
        ai.EnableAnimation("IsFlapping");
    }

    public void TickState(ChickenAI ai)
    {
        if (ai.endSpawnState || (!HatchInfoShowing() && ai.WaitedLongEnough()))
        {
            ai.endSpawnState = false;
            ai.ChangeState(Wander.instance);
        }
    }

    /// <summary>
    /// The player is looking at a hatched chicken's info, the new chicken waits for it to close
    /// </summary>
    private bool HatchInfoShowing()
    {
        return GameController.instance != null && GameController.instance.InfoRing != null && GameController.instance.InfoRing.showingHatchedInfo;
    }
    #endregion
}
