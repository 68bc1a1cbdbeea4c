/*
 * Makes a chicken flee by flapping to random locations at raised speed, picking a new random spot
 * and path on each arrival. EndState restores currentSpeed 1, maxForce 6 and
 * timeToReachTargetSpeed 0.5. OnTrigger calls EndState when a collider tagged "Fox" exits, which
 * resets those stats without changing state.
 */
using UnityEngine;

public class AvoidFoxState : IState
{
    public static AvoidFoxState instance = new AvoidFoxState();
    public string NameID { get; } = "AvoidFox";

    public void EndState(ChickenAI ai)
    {
        ai.Movement.Stats.maxForce = 6f;
        ai.Movement.Stats.timeToReachTargetSpeed = 0.5f;
        ai.Movement.Stats.currentSpeed = 1f;
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {
        if (other.transform.CompareTag("Fox"))
        {
            if (!enter)
            {
                EndState(ai);
            }
           
        }
    }

    public void StartState(ChickenAI ai)
    {
        ai.Movement.MoveWanderTargetToRandomLocation();

        ai.RequestPath();
        ai.ResumeMovement();

        ai.MyAnim.EnableAnimation("IsFlapping");

        // currentSpeed 2 is double the 1 that EndState restores.
        ai.Movement.Stats.currentSpeed = 2f;
        ai.Movement.Stats.maxForce = 6f;
        ai.Movement.Stats.timeToReachTargetSpeed = 0.5f;
    }

    public void TickState(ChickenAI ai)
    {
        if (ai.AtWantedLocation())
        {
            ai.Movement.MoveWanderTargetToRandomLocation();
            ai.RequestPath();
        }

        AnimatorStateInfo info = ai.MyAnim.myAnimator.GetCurrentAnimatorStateInfo(0);
        if (info.tagHash == Animator.StringToHash("Flap"))
        {
            if (info.normalizedTime > .8f)
            {
                
            }

        }
    }
}
