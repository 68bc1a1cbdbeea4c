using UnityEngine;

public interface IState
{
    /// <summary>
    /// The name the actions and the AI use to find this state
    /// </summary>
    string NameID { get; }

    void StartState(ChickenAI ai);

    void TickState(ChickenAI ai);

    void EndState(ChickenAI ai);

    /// <summary>
    /// The AI entered (enter = true) or left a trigger
    /// </summary>
    void OnTrigger(ChickenAI ai, Collider other, bool enter);
}
