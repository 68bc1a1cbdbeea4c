using UnityEngine;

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
