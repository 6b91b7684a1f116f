/*
 * Abstract base for the states run by GameStateManager: a name, entry with optional arguments,
 * leaving toward the next state, and a per-frame update.
 */
using UnityEngine;

public abstract class GameState 
{
    protected GameState()
    {
	}

    public abstract string Name
    {
        get;
    }

    //Params 为参数
    public abstract void OnEnterState(params object[] Params);
    public abstract void OnLeaveState(GameState newState);
    public abstract void OnUpdate();
}
