/// <summary>
/// The event type of a stage that asks for a helper (SceneConfig.EventTypes).
/// </summary>
public enum AssitsType
{
    SuitableMaidAssist = 1,
}
