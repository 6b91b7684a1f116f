/*
 * Drives a generic finite state machine for one owner, with a current state, the state it replaced
 * and a global state that runs alongside it. SMUpdate calls Execute on the current state and then
 * on the global state. ChangeState calls Exit on the old state, records it as previous, sets
 * mTarget and calls Enter on the new one. HandleMessage offers a Telegraph to the current state
 * first, and to the global state only if the current state declines it.
 */
using UnityEngine;

/// <summary>
/// state mahcine
/// </summary>
public class StateMachine<EntityType>
{
    private EntityType mOwner;
    private State<EntityType> mCurrentState;
    private State<EntityType> mPreviousState;
    private State<EntityType> mGlobalState;
    
    public StateMachine(EntityType owner)
    {
        this.mOwner = owner;
        this.mCurrentState = null;
        this.mPreviousState = null;
        this.mGlobalState = null;
    }

    public State<EntityType> CurrentState
    {
        get { return this.mCurrentState; }
    }

    public State<EntityType> PreviousState
    {
        get { return this.mPreviousState; }
    }

    public State<EntityType> GlobalState
    {
        get { return this.mGlobalState; }
    }

    /// <summary>
    /// Sets the first state without calling Exit or touching mPreviousState; later switches go
    /// through ChangeState so that the previous state is recorded.
    /// </summary>
    public void SetCurrentState(State<EntityType> pCurrentState)
    {
        this.mCurrentState = pCurrentState;
        this.mCurrentState.mTarget = this.mOwner;
        this.mCurrentState.Enter(this.mOwner);
    }

    public void SetGlobalState(State<EntityType> pGlobalState)
    {
        this.mGlobalState = pGlobalState;
        this.mGlobalState.mTarget = this.mOwner;
        this.mGlobalState.Enter(this.mOwner);
    }

    /// <summary>
    /// Runs Enter on the global state again, so SetGlobalState must have been called first.
    /// </summary>
    public void EnterGlobalState()
    {
        mGlobalState.Enter(mOwner);
    }

    public void SMUpdate()
    {
        if (this.mCurrentState != null)
        {
            this.mCurrentState.Execute(this.mOwner);
        }

        if (this.mGlobalState != null)
        {
            this.mGlobalState.Execute(this.mOwner);
        }
    }

    public void ChangeState(State<EntityType> pState)
    {
        if (pState == null)
            Debug.LogError("state which will be changed is null");
        mCurrentState.Exit(mOwner);

        mPreviousState = mCurrentState;
        mCurrentState = pState;
        mCurrentState.mTarget = mOwner;
        mCurrentState.Enter(mOwner);
    }

    /// <summary>
    /// Switches back to the state that was current before the last ChangeState. ChangeState records
    /// the outgoing state, so two calls in a row toggle between the same two states.
    /// </summary>
    public void RevertToPreviousState()
    {
        this.ChangeState(this.mPreviousState);
    }

    public bool HandleMessage(Telegraph telegraph)
    {
        // first check current state
        if (this.mCurrentState != null && this.mCurrentState.OnMessage(this.mOwner, telegraph))
        {
            return true;
        }

        // if did not handle message , check global state
        if (this.mGlobalState != null && this.mGlobalState.OnMessage(this.mOwner, telegraph))
        {
            return true;
        }

        return false;
    }
}
