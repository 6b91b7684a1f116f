/*
 * Builds a test battle from inspector-set teams and a battle type, then either simulates one
 * battle and plays its replay or simulates many and writes a CSV summary. StartBattle drives the
 * flow. It validates the player team (and the enemy team for PVP) with CheckValidation, and
 * GetBattleLog builds the start state with every unit. JFBattle.Init and DoBattle then fill the
 * same BattleLog. For batch runs, GenerateBattleStatistics reuses one BattleLog and gives it a new
 * seed before each run, and SaveTextFile writes the collected rows.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public class BattleTest2 : MonoBehaviour
{
    public E_BattleType m_battleType;
    public int m_battleID;
    public List<BattleTestMaid> m_enemyMaids = new List<BattleTestMaid>();
    public int m_enemyMaidCaptain;
    public List<BattleTestMaid> m_testMaids = new List<BattleTestMaid>();
    public int m_testMaidCaptain;
    public int m_battleTimes = 1;   // 战斗次数，将会生成战斗统计数据文件

    /// <summary>
    /// Array view of m_testMaids: the getter returns a fresh copy, and the setter refills the
    /// existing list in place rather than replacing the list object.
    /// </summary>
    public BattleTestMaid[] m_testMaids_js
    {
        get { return m_testMaids.ToArray(); }
        set
        {
            m_testMaids.Clear();
            m_testMaids.AddRange(value);
        }
    }

    public void StartBattle()
    {
        string errorMsg = string.Empty;
        if (!CheckValidation(m_testMaids, ref errorMsg))
        {
            Singleton<MenuMessageBox>.ins.Show("[ERR_MY_TEAM]" + errorMsg, string.Empty,
                UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return;
        }
        // The enemy list is checked only for PVP, because the other battle types build the enemy
        // team from configured NPCs and ignore m_enemyMaids.
        if (m_battleType == E_BattleType.PVP && !CheckValidation(m_enemyMaids, ref errorMsg))
        {
            Singleton<MenuMessageBox>.ins.Show("[ERR_ENEMY_TEAM]" + errorMsg, string.Empty,
                UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return;
        }

        BattleLog battleLog = GetBattleLog();
        if (battleLog == null)
        {
            return;
        }

        // Clamping writes back to the field, so 0 becomes 1 and 50000 becomes 10000; any value
        // above 1 takes the statistics path instead of the replay.
        m_battleTimes = Mathf.Clamp(m_battleTimes, 1, 10000);
        if (m_battleTimes == 1)
        {
            var battleServer = new JFBattle();
            battleServer.Init(battleLog.m_init);
            battleServer.DoBattle(battleLog);
            // 播放战斗回放
            BattleView.Play(battleLog, 0);
        }
        else
        {
            GenerateBattleStatistics(battleLog, m_battleTimes);
        }
    }

    /// <summary> 检查配置的合法性 </summary>
    private static bool CheckValidation(List<BattleTestMaid> maidList, ref string errorMsg)
    {
        // A team needs 1 to 5 maids, each on a distinct position from 0 to 4. For example,
        // positions 0, 2, 2 fail on the third maid with "Position duplicated: 2". errorMsg is only
        // written when a check fails.
        if (maidList.Count == 0)
        {
            errorMsg = "Maid count is zero."; return false;
        }
        if (maidList.Count > 5)
        {
            errorMsg = "Maid count is bigger than 5."; return false;
        }
        HashSet<int> posSet = new HashSet<int>();
        for (int i = 0; i < maidList.Count; i++)
        {
            var maid = maidList[i];
            if (maid.m_position < 0 || maid.m_position > 4)
            {
                errorMsg = "Position have to be 0 ~ 4."; return false;
            }
            if (posSet.Contains(maid.m_position))
            {
                errorMsg = "Position duplicated: " + maid.m_position; return false;
            }
            posSet.Add(maid.m_position);
        }
        return true;
    }

    private BattleLog GetBattleLog()
    {
        // Random.Range with int arguments excludes the upper bound, so the seed lies in 0 to
        // int.MaxValue - 1.
        var initInfo = new BattleInitInfo()
        {
            m_playerLv = 1,
            m_randomSeed = Random.Range(0, int.MaxValue),
            m_team1Init = new BattleInitTeam() { m_captainPos = m_testMaidCaptain },
            m_team2Init = new BattleInitTeam() { m_captainPos = m_enemyMaidCaptain },
        };

        var team1 = new List<BattleUnit>();
        for (int i = 0; i < m_testMaids.Count; i++)
        {
            var testMaid = m_testMaids[i];
            // Player unit ids are list indexes 0 to 4, and enemy ids are offset by 5, so the two
            // teams never share an id while each holds at most five maids.
            var maidInfo = new MaidInfo()
            {
                id = i,
                configid = testMaid.m_maidID,
                lv = testMaid.m_level,
                SGCount = testMaid.m_SGCount,
                SCCount = testMaid.m_SCCount,
            };
            // The inspector level is forced into the range 1 to CurMaxLevel, and exp is then set
            // from that level, so the unit's level and exp agree.
            maidInfo.lv = Mathf.Clamp(maidInfo.lv, 1, maidInfo.CurMaxLevel);
            maidInfo.exp = MaidInfo.GetExpByLevel(maidInfo.CachedConf.rarity, maidInfo.lv);
            maidInfo.UpdateForm();

            // Positions 0 to 4 are passed as slots 1 to 5. Leader status is matched against the
            // position, not the list index, so a captain value that no maid occupies leaves the
            // team without a leader.
            BattleUnit bu = maidInfo.GetBattleUnit(i, 0, testMaid.m_position + 1,
                testMaid.m_position == m_testMaidCaptain ? E_BattleUnitType.Leader : 0);
            team1.Add(bu);
        }
        initInfo.m_team1Init.SetFighters(team1);

        var team2 = new List<BattleUnit>();
        if (m_battleType == E_BattleType.PVP)
        {
            for (int i = 0; i < m_enemyMaids.Count; i++)
            {
                var enemyMaid = m_enemyMaids[i];
                var maidInfo = new MaidInfo()
                {
                    id = i + 5,
                    configid = enemyMaid.m_maidID,
                    lv = enemyMaid.m_level,
                    SGCount = enemyMaid.m_SGCount,
                    SCCount = enemyMaid.m_SCCount,
                };
                maidInfo.lv = Mathf.Clamp(maidInfo.lv, 1, maidInfo.CurMaxLevel);
                maidInfo.exp = MaidInfo.GetExpByLevel(maidInfo.CachedConf.rarity, maidInfo.lv);
                maidInfo.UpdateForm();

                BattleUnit bu = maidInfo.GetBattleUnit(i + 5, 1, enemyMaid.m_position + 1,
                    enemyMaid.m_position == m_enemyMaidCaptain ? E_BattleUnitType.Leader : 0);
                team2.Add(bu);
            }
        }
        else if (m_battleType == E_BattleType.Tower)
        {
            // An unknown battle ID logs an error and returns null, and StartBattle then stops
            // without simulating.
            PVEBattleTowerConfigure config = StaticConfigure.ins.towerBattles.Find(x => x.id == m_battleID);
            if (config == null)
            {
                Debug.LogError("Tower battle ID is invalid: " + m_battleID); return null;
            }
            int[] npcIDs = new int[] { config.battleNPC1, config.battleNPC2, config.battleNPC3, config.battleNPC4, config.battleNPC5 };
            for (int i = 0; i < npcIDs.Length; i++)
            {
                // NPC ids with no matching configuration are skipped, so their slot stays empty
                // and the enemy team can hold fewer than five units.
                NPCConfigure npc = StaticConfigure.ins.battlenpcs.Find(x => x.id == npcIDs[i]);
                if (npc != null)
                {
                    team2.Add(npc.GetBattleUnit(i + 5, 1, i + 1, E_BattleUnitType.NPC));
                }
            }
        }
        else
        {
            PVEBattleConfigure config = StaticConfigure.ins.pveBattles.Find(x => x.id == m_battleID);
            if (config == null)
            {
                Debug.LogError("PVE battle ID is invalid: " + m_battleID); return null;
            }
            int[] npcIDs = new int[] { config.battleNPC1, config.battleNPC2, config.battleNPC3, config.battleNPC4, config.battleNPC5 };
            for (int i = 0; i < npcIDs.Length; i++)
            {
                NPCConfigure npc = StaticConfigure.ins.battlenpcs.Find(x => x.id == npcIDs[i]);
                if (npc != null)
                {
                    team2.Add(npc.GetBattleUnit(i + 5, 1, i + 1, E_BattleUnitType.NPC));
                }
            }
        }
        initInfo.m_team2Init.SetFighters(team2);

        // The log holds only the start state here; DoBattle fills in the result and the rounds.
        return new BattleLog() { m_init = initInfo };
    }

    /// <summary> 导出战斗统计数据到文件 </summary>
    public void GenerateBattleStatistics(BattleLog battleLog, int battleTimes)
    {
        StringBuilder content = new StringBuilder();
        bool insertTitle = false;
        int winTimes = 0, loseTimes = 0;
        for (int i = 0; i < battleTimes; i++)
        {
            // Every run writes a new seed into the shared start state and overwrites the same
            // result fields, so each row must be read right after its DoBattle.
            battleLog.m_init.m_randomSeed = Random.Range(0, int.MaxValue);
            var battleServer = new JFBattle();
            battleServer.Init(battleLog.m_init);
            battleServer.DoBattle(battleLog);
            // Only winner 0, the player side passed as team 0 to GetBattleUnit, counts as a win;
            // any other value counts as a loss.
            if (battleLog.m_battleResult.m_winner == 0) winTimes++;
            else loseTimes++;
            
            if (!insertTitle)
            {
                insertTitle = true;
                // The header row is written once, before the first data row.
                content.Append("\"Winner\",\"Round\",\"RandSeed\"\r\n");
            }
            content.AppendFormat("\"{0}\",\"{1}\",\"{2}\"\r\n",
                battleLog.m_battleResult.m_winner,
                battleLog.m_roundList.Count,
                "Seed: " + battleLog.m_init.m_randomSeed);
        }
        // A relative path, so the file lands in the process's current working directory.
        string filePath = "BattleStatistics.csv";
        SaveTextFile(filePath, content.ToString());
        // Win rate is wins / (wins + losses) * 100; for example, 7 wins and 3 losses give "70.00".
        // StartBattle calls this only with at least two runs, so the divisor is not zero there.
        Debug.Log("rate: " + ((float)winTimes / (winTimes + loseTimes) * 100).ToString("0.00") +
            "% win: " + winTimes + " lose: " + loseTimes + "\nThe battle report has been saved in " + filePath);
    }

    public static void SaveTextFile(string filePath, string fileContent)
    {
        FileStream stream;
        try
        {
            // FileMode.Create replaces any existing file. If opening fails, the exception is
            // logged and nothing is written.
            stream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString()); return;
        }
        stream.SetLength(0);
        // StreamWriter with no encoding argument writes UTF-8, and Flush pushes the buffered text
        // into the file before closing.
        StreamWriter sr = new StreamWriter(stream);
        sr.Write(fileContent);
        sr.Flush();
        sr.Close();
        stream.Close();
    }
}
