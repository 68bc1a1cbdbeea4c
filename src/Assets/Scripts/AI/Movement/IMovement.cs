using UnityEngine;

/// <summary>
/// A steering behaviour, found by its name and summed by weight by the <see cref="AgentVehicle{T}"/>
/// </summary>
/// <typeparam name="T">The manager moving the AI</typeparam>
public interface IMovement<T>
{
    void Initialize(Rigidbody rigi, T manager);

    string Name { get; set; }

    bool IsActive { get; set; }

    float Weight { get; }

    /// <summary>
    /// The steering force this behaviour wants this step
    /// </summary>
    Vector3 GenerateMovementVector();
}
