using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the battle tests.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Presses the battle button of the prepare screen and waits for the replay.</summary>
        public void FightFromPrepare()
        {
            Assert.True(RunUntil(() => Singleton<MenuBattlePrepare>.ins.IsShown), "the prepare screen opens");
            Do("frames 5", "click MenuBattlePrepare OnBattle");
        }

        /// <summary>Drags the maid of one slot (1..5) of the prepare screen onto another, as NGUI delivers a
        /// press, the hit under the finger and the release.</summary>
        public void DragMaid(int from, int to)
        {
            UIMenuBattlePrepare menu = Singleton<MenuBattlePrepare>.ins.m_menuCtrl;
            // A UICamera must be current for the drag handlers. One is made only when none exists.
            if (UICamera.current == null) UICamera.current = new UnityEngine.GameObject("UICamera").AddComponent<UICamera>();
            // Slots are 1-based, so slot n is texture n − 1.
            UnityEngine.GameObject majou = menu.m_myTextures[from - 1].gameObject;
            majou.SendMessage("OnPress", true);
            // Set between press and release so the release finds the target slot's collider.
            UICamera.lastHit = new UnityEngine.RaycastHit { collider = menu.m_myTextures[to - 1].GetComponent<UnityEngine.Collider>() };
            majou.SendMessage("OnPress", false);
            Do("frames 30");
        }

        /// <summary>A battle of table NPCs computed here with the game's engine, as the client does in local mode.</summary>
        public static BattleLog LocalBattle(int seed, int[] team1, int[] team2, int item = 0)
        {
            BattleLog log = new BattleLog { m_init = new BattleInitInfo { m_randomSeed = seed, m_team1Init = new BattleInitTeam(), m_team2Init = new BattleInitTeam() } };
            log.m_init.m_team1Init.SetFighters(Npcs(team1, 0));
            if (item != 0)
            {
                // Four item slots. Only the first is used, with amount 1.
                log.m_init.m_team1Init.m_battleItem = new[] { item, 0, 0, 0 };
                log.m_init.m_team1Init.m_itemAmount = new[] { 1, 0, 0, 0 };
            }
            log.m_init.m_team2Init.SetFighters(Npcs(team2, 1));
            JFBattle battle = new JFBattle();
            battle.Init(log.m_init);
            battle.DoBattle(log);
            log.m_init.Init();
            return log;
        }

        static System.Collections.Generic.List<BattleUnit> Npcs(int[] ids, int team)
        {
            System.Collections.Generic.List<BattleUnit> units = new System.Collections.Generic.List<BattleUnit>();
            for (int i = 0; i < ids.Length; i++)
                units.Add(StaticConfigure.ins.battlenpcs.Find(x => x.id == ids[i]).GetBattleUnit(team * 5 + i, team, i + 1, E_BattleUnitType.NPC));
            return units;
        }

        /// <summary>Gives the seeded player a tower (id 1, first node) and puts the maids of the explore formation
        /// into the tower formation, on the server before logging in.</summary>
        public GameServer.PlayerState PrepareTower(string user)
        {
            GameServer.PlayerState p = Server.World.Find(user);
            // Cloned so later edits to one formation leave the other unchanged.
            p.Info.profile.tower_formation = (long[])p.Info.profile.formation.Clone();
            p.Info.profile.tower_captain = p.Info.profile.captain;
            p.Info.towerInfo = new[] { new TowerInfo { towerid = 1, level = 1, state = 1 } };
            return p;
        }

        /// <summary>Taps through the level-up screens after a battle until the condition holds.</summary>
        public bool TapThroughLevelUps(System.Func<bool> until)
        {
            // Both level-up screens can be tapped in one frame. Gives up after RunUntil's limit of
            // 4000.
            return RunUntil(() =>
            {
                if (Singleton<MenuMaidLevelUpAnim>.ins.IsShown) Do("click MenuMaidLevelUpAnim OnClicked");
                if (Singleton<MenuPlayerLevelUpAnim>.ins.IsShown) Do("click MenuPlayerLevelUpAnim OnClicked");
                return until();
            }, 4000);
        }
    }
}
