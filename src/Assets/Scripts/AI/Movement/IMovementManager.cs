/*
 * Gives movement behaviours the rigidbody they steer and the movement stats.
 */
using UnityEngine;

public interface IMovementManager
{
    Rigidbody myRigidbody { get; }

    AIStats Stats { get; }
}
