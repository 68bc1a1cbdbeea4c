/// <summary>
/// Freezes a chicken selected in a menu: StartState stops movement, sets the wander target to its
/// current position and clears changeState, while the other members do nothing.
/// </summary>
public class ChickenSelectedInMenu : IState
{
    public static ChickenSelectedInMenu instance = new ChickenSelectedInMenu();
    public string NameID { get; } = "SelectedInMenu";

    public void EndState(ChickenAI ai)
    {
        
    }

    public void OnTrigger(ChickenAI ai, UnityEngine.Collider other, bool enter)
    {
        
    }

    public void StartState(ChickenAI ai)
    {
        ai.StopMovement();
        ai.Movement.MoveWanderTargetToLocation(ai.myTransform.position, false);
        ai.changeState = false;
    }

    public void TickState(ChickenAI ai)
    {
        
    }
}
