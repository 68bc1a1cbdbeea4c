using UnityEngine;

public interface IInteractionHelper
{
    Transform thisTransform { get; }

    AIInteractionPoint[] Points { get; }

    /// <summary>
    /// The building moved, move the points with it
    /// </summary>
    void UpdatePointPoisitions();

    /// <summary>
    /// Check the next point against the farm with the collision checker, called until all are checked
    /// </summary>
    void UpdateNextPoint(InteractionPointColChecker collisionChecker);

    bool RegisterAIToHelper(ChickenAI ai);

    void UnregisterAIToHelper(ChickenAI ai);

    AIInteractionPoint GetPoint(ChickenAI ai);
}
