/*
 * A generic state machine: states implement Enter, Execute and Exit for an owner of type T, and
 * FiniteStateMachine's Update runs the optional global state first and then the current state.
 * Configure must run before Update, because it sets the owner and enters the initial state.
 */
using UnityEngine;

public abstract class FSMState<T>
{
    public abstract void Enter(T entity);
    public abstract void Execute(T entity);
    public abstract void Exit(T entity);
}

public class FiniteStateMachine<T>
{
    private T Owner;

    private FSMState<T> CurrentState;
    private FSMState<T> PreviousState;
    private FSMState<T> GlobalState;

    public void Awake()
    {
        CurrentState = null;
        PreviousState = null;
        GlobalState = null;
    }

    public void Configure(T owner, FSMState<T> InitialState)
    {
        Owner = owner;

        ChangeState(InitialState);
    }

    public void Update()
    {
        if (GlobalState != null)
        {
            GlobalState.Execute(Owner);
        }

        if (CurrentState != null)
        {
            CurrentState.Execute(Owner);
        }
    }

    /// <summary>
    /// Exit runs on the old state before Enter on the new one, and the old state is kept as
    /// PreviousState even when it is null, in which case RevertToPreviousState does nothing.
    /// </summary>
    public void ChangeState(FSMState<T> NewState)
    {
        PreviousState = CurrentState;

        if (CurrentState != null)
        {
            CurrentState.Exit(Owner);
        }

        CurrentState = NewState;

        if (CurrentState != null)
        {
            CurrentState.Enter(Owner);
        }
    }

    public void RevertToPreviousState()
    {
        if (PreviousState != null)
        {
            ChangeState(PreviousState);
        }
    }
}
