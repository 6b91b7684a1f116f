using System.Collections.Generic;

/// <summary>
/// The battle engine: computes a whole battle from its BattleInitInfo with JFTeam and JFFighter and writes
/// what happened into the BattleLog that BattleView plays back.
/// Init sets the teams up (leader skills, passive combos and passive skills go into each
/// BattleInitTeam.m_actions); DoBattle runs the rounds: in each round team 1 takes its turn, then team 2.
/// A turn is: use a battle item if the team has lost enough HP, try one active combo, then every fighter acts
/// in seat order. The battle ends when a team is all dead or after MAX_ROUND rounds; team 1 wins only if
/// team 2 is all dead, so a battle that runs out of rounds is lost.
/// All chance in a battle comes from one BattleRandom seeded with BattleInitInfo.m_randomSeed, so the same
/// init gives the same battle.
/// </summary>
public class JFBattle
{
    public const int MAX_ROUND = 10;

    private static BattleRandom s_random = new BattleRandom(0);

    private BattleInitInfo m_init;
    private JFTeam m_team1;
    private JFTeam m_team2;

    /// <summary>
    /// A random number in [0, 1).
    /// </summary>
    public static float Random()
    {
        return s_random.ran();
    }

    /// <summary>
    /// A random integer in [min, max).
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        return s_random.Range(min, max);
    }

    /// <summary>
    /// A random integer in [min, max): the max is exclusive, as BattleRandom.Next.
    /// </summary>
    public static int RandomNext(int min, int max)
    {
        return s_random.Next(min, max);
    }

    public void Init(BattleInitInfo init)
    {
        m_init = init;

        // The teams may have been set anew (SetFighters): drop the units cached from before.
        m_init.Init();

        // Seeded first: the passive skills of the fighters already draw from it.
        s_random = new BattleRandom(m_init.m_randomSeed);

        m_team1 = new JFTeam();
        m_team1.Init(m_init.m_team1Init, 0);
        m_team2 = new JFTeam();
        m_team2.Init(m_init.m_team2Init, 1);
    }

    public void DoBattle(BattleLog battleLog)
    {
        battleLog.m_roundList.Clear();

        for (int round = 1; round <= MAX_ROUND; round++)
        {
            BattleRound battleRound = new BattleRound();
            battleRound.m_roundCount = round;

            m_team1.RoundInit();
            m_team2.RoundInit();

            DoTeamTurn(m_team1, m_team2, battleRound.m_actionList);
            if (!IsOver())
            {
                DoTeamTurn(m_team2, m_team1, battleRound.m_actionList);
            }

            battleRound.m_curTeam1HPs = GetCurrentHPs(m_team1);
            battleRound.m_curTeam2HPs = GetCurrentHPs(m_team2);
            battleRound.m_consumedRands = s_random.RanCount;
            battleLog.m_roundList.Add(battleRound);

            if (IsOver())
            {
                break;
            }
        }

        if (battleLog.m_battleResult == null)
        {
            battleLog.m_battleResult = new BattleResult();
        }
        battleLog.m_battleResult.m_winner = m_team2.IsAllDead() ? 0 : 1;
    }

    private void DoTeamTurn(JFTeam team, JFTeam enemyTeam, List<BattleAction> actions)
    {
        team.nobodyAction = true;

        team.UseAssistItem(enemyTeam, actions);
        team.UseActiveCombo(enemyTeam, actions);
        team.Action(enemyTeam, actions);
    }

    private bool IsOver()
    {
        return m_team1.IsAllDead() || m_team2.IsAllDead();
    }

    private static int[] GetCurrentHPs(JFTeam team)
    {
        int[] hps = new int[team.fighters.Count];
        for (int i = 0; i < hps.Length; i++)
        {
            hps[i] = System.Math.Max(0, team.fighters[i].currentHP);
        }
        return hps;
    }
}
