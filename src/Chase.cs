/*
 * Implements IState with empty Enter, Execute and Exit, so running it changes nothing.
 */
using UnityEngine;
using UnityEngine.AI;

public class Chase : IState
{
    void IState.Enter()
    {
    }

    void IState.Execute()
    {
    }

    void IState.Exit()
    {
    }
}
