/*
 * Combines an AI's steering behaviours into one force. Initialize keeps the behaviours in the
 * given order, initialises each with the manager's Rigidbody, and stores one whose name contains
 * Arrive. GenerateSteeringForce takes each active behaviour's weighted vector in that order. It
 * adds them until the total reaches Stats.maxForce, so earlier behaviours win and later ones are
 * dropped once the budget is spent.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentVehicle<T> : IVehicle<T> where T : class, IMovementManager
{
    private T myManager;
    T IVehicle<T>.myManager { get { return myManager; } }

    List<IMovement<T>> movements = new List<IMovement<T>>();

    Vector3 steeringForce = Vector3.zero;

    float updateTime = 0.03f;
    float timeOfLastUpdate;

    private Arrive _arrive;


    public void Initialize(T manager, IMovement<T>[] behaviours)
    {
        myManager = manager;

        movements.AddRange(behaviours);

        for (int i = 0; i < movements.Count; i++)
        {
            movements[i].Initialize(myManager.myRigidbody, myManager);
            // This is a substring match; if several names contain Arrive, the last one is kept.
            // SetMinArriveSpeed needs one to exist.
            if (movements[i].Name.Contains("Arrive"))
            {
                _arrive = movements[i] as Arrive;
            }
        }
    }

    public void SetMinArriveSpeed(float speed)
    {
        _arrive.minSpeed = speed;
    }

    public Vector3 GenerateSteeringForce()
    {
        Vector3 force = Vector3.zero;

        steeringForce = Vector3.zero;

        timeOfLastUpdate = TimeOfDay.TotalTimeInSeconds;

        for (var i = 0; i < movements.Count; i++)
        {
            if (movements[i].IsActive == false)
                continue;

            force = movements[i].GenerateMovementVector() * movements[i].Weight;

            if (AccumulateForce(force) == false)
            {
                return steeringForce;
            }
        }
        return steeringForce;
    }

    IMovement<T> FindBehaviour(string name)
    {
        for (var i = 0; i < movements.Count; i++)
        {
            if (movements[i].Name == name)
            {
                return movements[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false once no budget is left. Example with maxForce 2: after a force of 1.5 along x,
    /// adding (3,0,0) adds only 0.5 along x. The next call finds nothing left and ends the loop.
    /// </summary>
    bool AccumulateForce(Vector3 toAdd)
    {
        float magnitudeSoFar = steeringForce.magnitude;

        float remainingMagnitude = myManager.Stats.maxForce - magnitudeSoFar;

        if (remainingMagnitude <= 0f)
        {
            timeOfLastUpdate = TimeOfDay.TotalTimeInSeconds;
            return false;
        }

        float magnitudeToAdd = toAdd.magnitude;

        if (magnitudeToAdd < remainingMagnitude)
        {
            steeringForce += toAdd;
        }
        else
        {
            steeringForce += Vector3.Normalize(toAdd) * remainingMagnitude;
        }
        return true;
    }

    /// <summary>
    /// Each Generate method returns a desired velocity at maxForce, away from or toward the target,
    /// minus the body's current velocity.
    /// </summary>
    public Vector3 GenerateFleeVector(Transform target)
    {
        return ((myManager.myRigidbody.position - target.position).normalized * myManager.Stats.maxForce) - myManager.myRigidbody.velocity;
    }

    public Vector3 GenerateSeekVector(Transform seekTarget)
    {
        return ((seekTarget.position - myManager.myRigidbody.position).normalized * myManager.Stats.maxForce) - myManager.myRigidbody.velocity;
    }

    public Vector3 GenerateSeekVector(Vector3 point)
    {
        return ((point - myManager.myRigidbody.position).normalized * myManager.Stats.maxForce) - myManager.myRigidbody.velocity;
    }

    /// <summary>
    /// Uses an exact name match, unlike the Arrive lookup. An unknown name is ignored.
    /// </summary>
    public void ToggleSteeringBehaviour(string name, bool on)
    {
        IMovement<T> behaviour = FindBehaviour(name);
        if (behaviour == null)
            return;

        behaviour.IsActive = on;
    }
}
