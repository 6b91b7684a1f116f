/// <summary>
/// state
/// </summary>
public class State<EntityType>
{
    /// <summary>
    /// StateMachine sets this to its owner before calling Enter, and the default OnMessage returns
    /// false, which lets HandleMessage fall through to the global state.
    /// </summary>
    public EntityType mTarget;

    public virtual void Enter(EntityType entity_type) { }
    public virtual void Execute(EntityType entity_type) { }
    public virtual void Exit(EntityType entity_type) { }
    public virtual bool OnMessage(EntityType entity_type, Telegraph telegraph)
    {
        return false;
    }
};
