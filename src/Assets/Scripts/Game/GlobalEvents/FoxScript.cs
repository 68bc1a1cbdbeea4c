/*
 * Moves a fox through a small state machine. It walks from its den to the farm gate, then prowls
 * after random chickens while FoxAttack is active. It then leaves through the gate back to its
 * den, where it reports to FoxAttack and deactivates itself. Update advances it each frame through
 * MoveTo, BeginMoveToGate starts a run, and ExitFarm turns it back.
 */
using UnityEngine;

public class FoxScript : MonoBehaviour
{
    public float Speed = 3f;
    public float ProwlSpeed = 1.5f;
    [Tooltip("Seconds before the fox picks another chicken to go after")]
    public float ProwlTargetTime = 5f;

    enum FoxState { Home, MovingToGate, Prowling, LeavingToGate, LeavingToDen }
    FoxState state = FoxState.Home;

    Vector3 denPosition;
    Vector3 target;
    float lastTargetTime;

    void Awake()
    {
        // The den is wherever the fox sits in the scene at Awake, and every run starts from and
        // returns to it.
        denPosition = transform.position;
    }

    //FoxAttack: the fox sets off from its den to the farm's gate
    public void BeginMoveToGate()
    {
        transform.position = denPosition;
        target = GatePosition();
        state = FoxState.MovingToGate;
    }

    //Tapped: run back out through the gate
    public void ExitFarm()
    {
        // Only a fox coming in or prowling turns back, so repeated taps on a leaving fox don't
        // reset its exit.
        if (state != FoxState.MovingToGate && state != FoxState.Prowling)
            return;

        target = GatePosition();
        state = FoxState.LeavingToGate;
    }

    void Update()
    {
        switch (state)
        {
            case FoxState.MovingToGate:
                if (MoveTo(target, Speed))
                {
                    state = FoxState.Prowling;
                    NextProwlTarget();
                }
                break;

            case FoxState.Prowling:
                //Its event ran out of time
                if (!FoxAttack.instance.IsActive())
                {
                    ExitFarm();
                    break;
                }

                // The target is a snapshot of a chicken's position, so a new one is picked on
                // arrival or after ProwlTargetTime seconds of game time.
                if (MoveTo(target, ProwlSpeed) || TimeOfDay.TotalTimeInSeconds - lastTargetTime > ProwlTargetTime)
                {
                    NextProwlTarget();
                }
                break;

            case FoxState.LeavingToGate:
                if (MoveTo(target, Speed))
                {
                    target = denPosition;
                    state = FoxState.LeavingToDen;
                }
                break;

            case FoxState.LeavingToDen:
                if (MoveTo(target, Speed))
                {
                    ReachedDen();
                }
                break;

            default:
                break;
        }
    }

    void ReachedDen()
    {
        state = FoxState.Home;
        FoxAttack.instance.DisableFox(this);
        gameObject.SetActive(false);
    }

    //Go after a chicken on the farm, or anywhere on the farm if none is out
    void NextProwlTarget()
    {
        lastTargetTime = TimeOfDay.TotalTimeInSeconds;

        Transform chicken = AIManager.GetRandomChicken();

        if (chicken != null)
        {
            target = chicken.position;
        }
        else
        {
            // Extents (6,0,8) give a magnitude of 10, so the point lies within 5 units of the
            // centre on the x,z plane.
            Vector2 rand = Random.insideUnitCircle * FarmBounds.farmBoudns.extents.magnitude / 2;
            target = FarmBounds.farmBoudns.center + new Vector3(rand.x, 0, rand.y);
        }

        // Matching the fox's height makes the 0.1 arrival check in MoveTo purely horizontal.
        target.y = transform.position.y;
    }

    Vector3 GatePosition()
    {
        Vector3 gate = GameController.instance.GateHelper.transform.position;
        gate.y = transform.position.y;
        return gate;
    }

    //Walks towards the point, true once there
    bool MoveTo(Vector3 point, float speed)
    {
        Vector3 dir = point - transform.position;
        dir.y = 0;

        // Skips turning when almost at the point, where the direction is near zero.
        if (dir.magnitude > 0.001f)
        {
            transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
        }

        transform.position = Vector3.MoveTowards(transform.position, point, speed * Time.deltaTime);

        return Vector3.Distance(transform.position, point) < 0.1f;
    }
}
