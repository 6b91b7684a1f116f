/*
 * Holds one current GameState and drives it: Update copies its name into the public curStateName
 * and calls OnUpdate each frame. ChangeToState and QuitToState check the requested type and refuse
 * to re-enter the type already active. They then create a fresh instance, let the old state leave,
 * enter the new one, and only then make it current. QuitToState enters without arguments and runs
 * its callback after the switch.
 */
using System;
using UnityEngine;

public class GameStateManager : MonoSingleton<GameStateManager>
{
	private GameState m_curState = null;
    public GameState CurState { get { return m_curState; } }

	public string curStateName;

	public void Update() 
	{
        curStateName = m_curState.Name;
        m_curState.OnUpdate();
    }

	public void ChangeToState(Type stateType, params object[] Params)
    {
        // IsSubclassOf is false for GameState itself, so only derived types pass.
        if(stateType == null || stateType.IsSubclassOf(typeof(GameState)) == false)
        {
            Debug.LogError("Invalid game state: " + (stateType == null ? "null" : stateType.Name));
            return;
        }

        if(m_curState != null && stateType == m_curState.GetType())
        {
            Debug.LogWarning("Game state has already been activated: " + stateType.Name);
            return;
        }

        // A new instance is made on every change, so state objects are never reused. A type
        // without a public parameterless constructor makes CreateInstance throw.
        GameState newState = Activator.CreateInstance(stateType) as GameState;
        if(newState != null)
        {
            if(m_curState != null)
            {
                m_curState.OnLeaveState(newState);
            }

            // During OnLeaveState and OnEnterState, CurState still returns the old state.
            newState.OnEnterState(Params);
            m_curState = newState;
        }
    }

    public void QuitToState(Type stateType, Action OnQuit)
    {
        if(stateType == null || stateType.IsSubclassOf(typeof(GameState)) == false)
        {
            Debug.LogError("Invalid game state: " + (stateType == null ? "null" : stateType.Name));
            return;
        }

        if(m_curState != null && stateType == m_curState.GetType())
        {
            Debug.LogWarning("Game state has already been activated: " + stateType.Name);
            return;
        }

        GameState newState = Activator.CreateInstance(stateType) as GameState;
        if(newState != null)
        {
            if(m_curState != null)
            {
                m_curState.OnLeaveState(newState);
            }

            newState.OnEnterState();
            m_curState = newState;

            if(OnQuit != null)
            {
                OnQuit();
                OnQuit = null;
            }
        }
    }
}
