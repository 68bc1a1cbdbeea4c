using UnityEngine;

public interface IAI
{
    Transform myTransform { get; }

    ChickenAnimatorController MyAnim { get; }

    AIMovementBase Movement { get; }

    /// <summary>
    /// The pathfinding could not find a way to the target
    /// </summary>
    void CantGetPath();
}
