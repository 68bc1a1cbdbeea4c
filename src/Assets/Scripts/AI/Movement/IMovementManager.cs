using UnityEngine;

/// <summary>
/// Holds the body and stats the steering behaviours move
/// </summary>
public interface IMovementManager
{
    Rigidbody myRigidbody { get; }

    AIStats Stats { get; }
}
