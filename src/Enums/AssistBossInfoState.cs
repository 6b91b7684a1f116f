/// <summary>
/// The state of an assist boss (AssistBossInfo.nState; 2 is killed).
/// </summary>
public enum AssistBossInfoState
{
    Open = 0,
    Rebirth = 1,
}
