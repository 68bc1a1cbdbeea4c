using UnityEngine;

/// <summary>
/// Basic state machiene holding any AI specified by the chickenAI. It can only hold one at any given time. 
/// </summary>

public class StateMachiene
{
    #region Variables
    private IState previousState;
    private ChickenAI myAI;

    #endregion
    #region Properties

    /// <summary>
    /// Null until InitFSM runs. UpdateFSM does nothing in the meantime.
    /// </summary>
    public IState CurrentState { get; private set; }

    #endregion
    #region Methods

    /// <summary>
    /// Initate the state machiene with a "startState" which will be the first state the machiene has. 
    /// </summary>
    /// <param name="startState"> The state to start with. </param>
    public void InitFSM(IState startState, ChickenAI _myAI)
    {
        myAI = _myAI;
        ChangeState(startState);
    }

    /// <summary>
    /// Changes the current state of the state machiene. 
    /// </summary>
    /// <param name="newState">The state that needs to set as the current state. </param>
    public void ChangeState(IState newState)
    {
        // A null state is ignored: the current state keeps running and is not ended.
        if (newState == null)
        {
            return;
        }

        // The old state is ended before CurrentState changes, and the new one is started only
        // after it is assigned. A StartState that falls back by calling ChangeState therefore ends
        // itself, and the last state set wins. Passing the current state again ends it and
        // restarts it.
        previousState = CurrentState;
        if (previousState != null)
        {
            previousState.EndState(myAI);
        }
        CurrentState = newState;
        newState.StartState(myAI);
    }


    /// <summary>
    /// Update the state machiene. 
    /// </summary>
    public void UpdateFSM()
    {
        if (CurrentState != null)
        {
            CurrentState.TickState(myAI);
        }
    }
    #endregion
}
