/*
 * Runs a chicken through a pool building's points. At an ordinary point it swims for 1.5 to 3
 * seconds, then a DiceRoll(25) either sends it to Wander or lets ContinueAction move it on. When
 * the point it reaches is the pool's jump board, BeginPoolJump starts a jump; while the chicken is
 * parented to that point it only waits to arrive, and then EndPoolJump finishes the jump. EndState
 * takes the chicken off the board by restoring its parent, gravity and movement, and releases the
 * board if that was the current point.
 */
using UnityEngine;

public class PlayInPool : IState
{
    #region Variables
    public static PlayInPool instance = new PlayInPool();

    public string NameID { get; } = "PlayInPool";
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        // The as-cast leaves pool null when the helper isn't a pool helper, so the board handling
        // is skipped.
        PoolInteractionHelper pool = ai.CurrentInteractionHelper as PoolInteractionHelper;

        // Stopped while on the board: off it and back to normal
        if (OnBoard(ai))
        {
            ai.myTransform.parent = AIManager.AIManagerTransform();
            ai.Movement.myRigidbody.useGravity = true;
            ai.ResumeMovement();
        }
        if (pool != null && ai.currentPoint != null && ai.currentPoint == pool.JumpBoard())
        {
            pool.AIStopUsingBoard();
        }

        ai.DisableAnimation("Swim");
        ai.DisableAnimation("Fly");
        ai.DisableAnimation("IsFlapping");
        ai.StopTargeting();
        ai.DeRegisterAIToHelper();
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        BuildingInScene b = ai.GetBuilding(AIInteractionEnum.PlayInPool);

        if (!ai.BeginAction(b))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai._timeToWait = Random.Range(1.5f, 3f);
        ai.changeState = true;

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        ai.ResumeMovement();
        ai.RequestPath();
    }

    public void TickState(ChickenAI ai)
    {
        if (OnBoard(ai))
        {
            // The board carries us to its end, then in we go
            if (ai.AtWantedLocation())
            {
                ai.EndPoolJump();
                ai.PlayEmote(EmoteType.Exclaim, 0f);
            }
            // While on the board nothing else runs: no retargeting, no swimming and no wait check.
            return;
        }

        // The chicken is retargeted every tick, before the arrival test.
        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);

        if (!ai.AtWantedLocation())
        {
            if (!ai.Movement.HasPath())
            {
                ai.RequestPath();
            }
            return;
        }

        PoolInteractionHelper pool = ai.CurrentInteractionHelper as PoolInteractionHelper;
        if (pool != null && ai.currentPoint == pool.JumpBoard())
        {
            ai.BeginPoolJump();
            return;
        }

        if (ai.ReachActionTarget())
        {
            ai.StopMovement();
            ai.EnableAnimation("Swim");
        }

        if (ai.WaitedLongEnough())
        {
            if (ai.DiceRoll(25))
            {
                ai.ChangeState(Wander.instance);
                return;
            }
            ai._timeToWait = Random.Range(1.5f, 3f);
            ai.ContinueAction();
            ai.ResumeMovement();
        }
    }

    private bool OnBoard(ChickenAI ai)
    {
        // Being a child of the current point's transform is what marks a chicken as on the board.
        return ai.currentPoint != null && ai.myTransform.parent == ai.currentPoint.transform;
    }
    #endregion
}
