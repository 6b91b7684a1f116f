/// <summary>
/// The winner of a battle (BattleResult.m_winner).
/// </summary>
public enum E_Winner
{
    player = 0,
    enemy = 1,
}
