/*
 * Holds one running IState and the one before it. ChangeState calls Exit on the old state before
 * Enter on the new one, and ExecuteStateUpdate forwards each frame's update to the running state,
 * doing nothing while none is set.
 */
using UnityEngine;

public class StateMachines
{

    public IState currentlyRunningState;

    private IState previousState;
    
    
    
    public void ChangeState(IState newState)
    {
        if (currentlyRunningState != null)
        {
            currentlyRunningState.Exit();
        }

        previousState = currentlyRunningState;
        
        currentlyRunningState = newState;
        
        currentlyRunningState.Enter();
    }
    
    public void ExecuteStateUpdate()
    {
        if (currentlyRunningState != null)
        {
            currentlyRunningState.Execute();
        }
    }

    public void SwitchToPreviousState()
    {
        currentlyRunningState.Exit();

        currentlyRunningState = previousState;
        
        currentlyRunningState.Enter();
    }
}
