// Stand-in game server: the battles. A battle request brings the player's formation and names the enemy; the
// server builds both teams (the player's maids from its state, the enemy from the configure tables or another
// player), computes the battle with the game's own engine (JFBattle), applies the result to the player, pushes the
// change (onPlayerChange) and then the battle log (onResultOneBattle) the client replays.
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>Error codes of the battle routes (the client shows the text ERR_code).</summary>
        public const int ERR_EMPTY_FORMATION = 8001, ERR_NO_SUCH_BATTLE = 8002, ERR_NO_SUCH_MAID = 8003, ERR_NO_SUCH_ITEM = 8005,
            ERR_STAGE_NOT_CLEARED = 8006, ERR_NOT_ENOUGH_AP = 8007, ERR_NO_SWEEP_POINT = 8008;
        /// <summary>The PVP score a won fight adds.</summary>
        const int PVP_SCORE_WIN = 10, LADDER_SCORE_WIN = 20, LADDER_SCORE_LOSS = 10;

        static readonly Random s_battleSeeds = new Random();

        /// <summary>The player's side from the request's formation ([{maidid, pos}]): their own maids at those
        /// places, the captain as leader; null (and the error code) when it names nobody or a maid they lack.</summary>
        static List<BattleUnit> FormationUnits(PlayerState p, JsonObject msg, out int error)
        {
            error = 0;
            List<BattleUnit> units = new List<BattleUnit>();
            object f;
            JsonArray formation = msg.TryGetValue("formation", out f) ? f as JsonArray : null;
            if (formation != null)
                foreach (object o in formation)
                {
                    JsonObject node = o as JsonObject;
                    if (node == null) continue;
                    long maidId = Long(node, "maidid");
                    MaidInfo maid = p.Info.maidList.Find(x => x.id == maidId);
                    if (maid == null) { error = ERR_NO_SUCH_MAID; return null; }
                    E_BattleUnitType attr = maid.id == p.Info.profile.captain ? E_BattleUnitType.Leader : E_BattleUnitType.None;
                    units.Add(maid.GetBattleUnit((int)maid.id, 0, Int(node, "pos"), attr));
                }
            if (units.Count == 0) { error = ERR_EMPTY_FORMATION; return null; }
            if (!units.Exists(x => x.HasAttribute(E_BattleUnitType.Leader))) units[0].m_attribute |= (int)E_BattleUnitType.Leader;
            return units;
        }

        /// <summary>The enemy NPCs of a battle, at places 1..5 of team 2, as BattleProxy shows them.</summary>
        static List<BattleUnit> NpcUnits(StaticConfigure conf, int[] npcIds)
        {
            List<BattleUnit> npcs = new List<BattleUnit>();
            for (int i = 0; i < npcIds.Length; i++)
            {
                int id = npcIds[i];
                NPCConfigure npc = Array.Find(conf.battlenpcs, x => x.id == id);
                if (npc != null) npcs.Add(npc.GetBattleUnit(i + 5, 1, i + 1, E_BattleUnitType.NPC));
            }
            return npcs;
        }

        /// <summary>Computes the battle with the game's engine, as the client does in local mode; the player's team
        /// brings the combo maids of its formation (places 5..12, the explore one unless given) with their combos, and
        /// the battle items of the item formation in the amounts held.</summary>
        public static BattleLog Fight(PlayerState p, List<BattleUnit> team1, List<BattleUnit> team2, long[] formation = null)
        {
            BattleLog log = new BattleLog
            {
                m_init = new BattleInitInfo
                {
                    m_randomSeed = s_battleSeeds.Next(0, int.MaxValue),
                    m_team1Init = new BattleInitTeam(),
                    m_team2Init = new BattleInitTeam(),
                    m_playerLv = p.Info.profile.lv,
                    m_playerExp = p.Info.profile.exp,
                },
            };
            log.m_init.m_team1Init.SetFighters(team1);
            log.m_init.m_team2Init.SetFighters(team2);
            BattleInitTeam mine = log.m_init.m_team1Init;
            formation = formation ?? p.Info.profile.formation;
            List<MaidInfo> combo = new List<MaidInfo>();
            for (int i = 4; i < formation.Length; i++) combo.AddRange(p.Info.maidList.FindAll(x => x.id == formation[i]));
            List<SkillConfigure> combos = MaidInfo.GetBattleCombosByMaids(combo);
            mine.m_comboMaid = combo.ConvertAll(x => new BattleInitComboMaid { m_maidID = x.configid, m_form = x.form }).ToArray();
            mine.m_activeCombo = combos.FindAll(x => x.Type == E_SkillType.ActiveCombo).ConvertAll(x => x.id).ToArray();
            mine.m_passiveCombo = combos.FindAll(x => x.Type == E_SkillType.PassiveCombo).ConvertAll(x => x.id).ToArray();
            mine.m_battleItem = p.Info.profile.itemformation ?? new int[0];
            mine.m_itemAmount = Array.ConvertAll(mine.m_battleItem, x => p.Info.GetItemCount(x));
            JFBattle battle = new JFBattle();
            battle.Init(log.m_init);
            battle.DoBattle(log);
            log.m_init.Init();
            return log;
        }

        /// <summary>A won battle's rewards: experience to the player and each maid that fought, money and items.
        /// Fills the result and the change the client gets.</summary>
        static RespPlayerChange Reward(World world, PlayerState p, BattleLog log, List<BattleUnit> team1, int exp, int money, List<int> items)
        {
            BattleResult r = log.m_battleResult;
            ProfileInfo profile = p.Info.profile;
            RespPlayerChange change = new RespPlayerChange { profile = new RespProfileChange() };
            r.m_experience = exp;
            r.m_money = money;
            r.m_getItems = items.ToArray();
            profile.exp += exp;
            profile.lv = Math.Max(profile.lv, PlayerInfo.GetLevelByExp(profile.exp));
            profile.money += money;
            change.profile.exp = profile.exp;
            change.profile.lv = profile.lv;
            change.profile.money = profile.money;
            List<RespMaidChange> maids = new List<RespMaidChange>();
            foreach (BattleUnit u in team1)
            {
                if (u.HasAttribute(E_BattleUnitType.NPC | E_BattleUnitType.Assist)) continue;
                MaidInfo maid = p.Info.maidList.Find(x => x.id == u.m_guid);
                if (maid == null) continue;
                maid.AddExp(exp);
                maids.Add(new RespMaidChange { id = maid.id, configid = maid.configid, lv = maid.lv, exp = maid.exp, form = maid.form });
            }
            change.maids_mod = maids.ToArray();
            List<RespItemChange> changed = new List<RespItemChange>();
            foreach (int id in items)
            {
                ItemInfo item = world.AddItem(p, id, 1);
                changed.RemoveAll(x => x.configid == id);
                changed.Add(new RespItemChange { configid = id, amount = item.amount });
            }
            change.items_mod = changed.ToArray();
            return change;
        }

        /// <summary>The battle items the player's team used leave the bag; their amounts go into the change (made where
        /// there is none).</summary>
        static RespPlayerChange SpendItems(PlayerState p, BattleLog log, RespPlayerChange change)
        {
            foreach (BattleRound round in log.m_roundList)
                foreach (BattleAction a in round.m_actionList)
                {
                    if (a.Action != E_BattleAction.BattleItem || a.m_actorIDs[0] != 0) continue;
                    ItemInfo item = p.Info.itemList.Find(x => x.configid == a.m_skillID);
                    item.amount--;
                    change = change ?? new RespPlayerChange();
                    List<RespItemChange> items = new List<RespItemChange>(change.items_mod ?? new RespItemChange[0]);
                    items.RemoveAll(x => x.configid == item.configid);
                    items.Add(new RespItemChange { configid = item.configid, amount = item.amount });
                    change.items_mod = items.ToArray();
                }
            return change;
        }

        /// <summary>Sends the change and then the battle log.</summary>
        static void PushBattle(Session s, BattleLog log, RespPlayerChange change)
        {
            if (change != null) s.Push("onPlayerChange", World.ToJson(change));
            s.Push("onResultOneBattle", World.ToJson(log));
        }

        static JsonObject PushError(Session s, string route, int code)
        {
            // the client reads onPlayerChange as a RespPlayerChange before it looks at the error
            JsonObject body = route == "onPlayerChange" ? World.ToJson(new RespPlayerChange()) : new JsonObject();
            body["_c"] = code;
            s.Push(route, body);
            return null;
        }

        /// <summary>A stage battle against the NPCs of pveBattles[enemy_id], with an NPC helper, the maid of the helper
        /// picked for the stage (area.pveHandler.setAssist) or none.</summary>
        static JsonObject PveBattle(World world, Session s, JsonObject msg)
        {
            PlayerState p = s.Player;
            int error;
            List<BattleUnit> team1 = FormationUnits(p, msg, out error);
            if (team1 == null) return PushError(s, "onResultOneBattle", error);
            int battleId = Int(msg, "enemy_id");
            PVEBattleConfigure conf = Array.Find(world.Configure.pveBattles, x => x.id == battleId);
            if (conf == null) return PushError(s, "onResultOneBattle", ERR_NO_SUCH_BATTLE);
            List<BattleUnit> team2 = NpcUnits(world.Configure, new[] { conf.battleNPC1, conf.battleNPC2, conf.battleNPC3, conf.battleNPC4, conf.battleNPC5 });
            int helper = Int(msg, "friend_npcid");
            NPCConfigure helperConf = Array.Find(world.Configure.battlenpcs, x => x.id == helper);
            PlayerState friend = world.FindById(p.AssistHelper);
            MaidInfo lent = friend == null ? null : ShownMaid(friend.Info);
            BattleUnit assist = helperConf != null ? helperConf.GetBattleUnit(-1, 0, Int(msg, "friend_npcpos"), E_BattleUnitType.NPC | E_BattleUnitType.Assist)
                : lent != null && lent.configid == Int(msg, "friend_maidid") ? lent.GetBattleUnit(-1, 0, Int(msg, "friend_maidpos"), E_BattleUnitType.Assist) : null;
            if (assist != null)
            {
                team1.RemoveAll(x => x.m_position == assist.m_position);
                team1.Add(assist);
            }
            BattleLog log = Fight(p, team1, team2);
            RespPlayerChange change = null;
            if (log.IsVictory())
            {
                int exp = 0, money = 0;
                List<int> items = new List<int>();
                List<int> caught = new List<int>();
                foreach (BattleUnit u in team2)
                {
                    NPCConfigure npc = Array.Find(world.Configure.battlenpcs, x => x.id == u.m_cardID);
                    exp += npc.exp;
                    money += npc.money;
                    if (npc.drop1 > 0) items.Add(npc.drop1);
                    if (npc.dropNPCid1 > 0) caught.Add(npc.dropNPCid1);
                }
                change = Reward(world, p, log, team1, exp, money, items);
                log.m_battleResult.m_getMaids = caught.ToArray();
                p.CatchableMaids.Clear();
                p.CatchableMaids.AddRange(caught);
            }
            PushBattle(s, log, SpendItems(p, log, change));
            return null;
        }

        /// <summary>A fight against the maids another player fights with (the search of PvpRoutes found them and took
        /// the match money); a win takes one piece of the chip fought for and raises the PVP score.</summary>
        static JsonObject PvpBattle(World world, Session s, JsonObject msg)
        {
            PlayerState p = s.Player;
            int error;
            List<BattleUnit> team1 = FormationUnits(p, msg, out error);
            if (team1 == null) return PushError(s, "onResultOneBattle", error);
            PlayerState enemy = world.FindById(Long(msg, "enemy_player_id"));
            if (enemy == null) return PushError(s, "onResultOneBattle", ERR_NO_SUCH_BATTLE);
            List<BattleUnit> team2 = new List<BattleUnit>();
            List<MaidInfo> foes = FightingMaids(enemy.Info);
            for (int i = 0; i < foes.Count; i++)
                team2.Add(foes[i].GetBattleUnit((int)foes[i].id, 1, i + 1, i == 0 ? E_BattleUnitType.Leader : E_BattleUnitType.None));
            if (team2.Count == 0) return PushError(s, "onResultOneBattle", ERR_NO_SUCH_BATTLE);
            ProfileInfo profile = p.Info.profile;
            BattleLog log = Fight(p, team1, team2);
            RespPlayerChange change = new RespPlayerChange { profile = new RespProfileChange { money = profile.money } };
            if (p.PvpLadder)
            {
                // a ladder fight: the ladder score (the PVP score the ladder and the ranking read) goes up by a win, down
                // by a loss (never below 0); the result shows the change, a record of it is left for both players
                int before = p.Info.pvp_score;
                p.Info.pvp_score = Math.Max(0, before + (log.IsVictory() ? LADDER_SCORE_WIN : -LADDER_SCORE_LOSS));
                log.m_battleResult.m_pvpScore = p.Info.pvp_score - before;
                change.pvp_score = p.Info.pvp_score;
                p.LadderTimes++;
                if (log.IsVictory()) profile.pkWin++; else profile.pkLose++;
                string score = "天梯积分" + (log.IsVictory() ? "+" : "-") + Math.Abs(log.m_battleResult.m_pvpScore);
                LeaveMessage(world, p, enemy, 2, (log.IsVictory() ? "战胜了" : "败给了") + enemy.Info.profile.name + "，" + score);
                LeaveMessage(world, enemy, p, 2, p.Info.profile.name + (log.IsVictory() ? "战胜了你" : "向你挑战失败"));
            }
            else if (log.IsVictory())
            {
                int chipId = p.PVPChip;
                profile.pkWin++;
                p.Info.pvp_score += PVP_SCORE_WIN;
                ChipInfo chip = p.Info.chipList.Find(x => x.configid == chipId);
                if (chip == null) p.Info.chipList.Add(chip = new ChipInfo { configid = chipId });
                chip.amount++;
                log.m_battleResult.m_soulFragment = new[] { chipId };
                log.m_battleResult.m_pvpScore = PVP_SCORE_WIN;
                change.chips_mod = new[] { new RespChipChange { configid = chipId, amount = chip.amount } };
                change.pvp_score = p.Info.pvp_score;
            }
            else profile.pkLose++;
            change.profile.pkWin = profile.pkWin;
            change.profile.pkLose = profile.pkLose;
            PushBattle(s, log, SpendItems(p, log, change));
            return null;
        }

        /// <summary>A tower node's battle against the NPCs of towerBattles[enemy_id], with the tower formation. Maids
        /// that fall stay dead in the tower; a win moves the tower on to its next node and adds the NPCs' experience
        /// to the day's tower score. A quick battle is fought the same way and only shown as its result.</summary>
        static JsonObject TowerBattle(World world, Session s, JsonObject msg)
        {
            PlayerState p = s.Player;
            int error;
            List<BattleUnit> team1 = FormationUnits(p, msg, out error);
            if (team1 == null) return PushError(s, "onResultOneBattle", error);
            int battleId = Int(msg, "enemy_id"), towerId = Int(msg, "towerid");
            PVEBattleTowerConfigure conf = Array.Find(world.Configure.towerBattles, x => x.id == battleId);
            TowerInfo tower = Array.Find(p.Info.towerInfo, x => x.towerid == towerId);
            if (conf == null || tower == null) return PushError(s, "onResultOneBattle", ERR_NO_SUCH_BATTLE);
            List<BattleUnit> team2 = NpcUnits(world.Configure, new[] { conf.battleNPC1, conf.battleNPC2, conf.battleNPC3, conf.battleNPC4, conf.battleNPC5 });
            BattleLog log = Fight(p, team1, team2, p.Info.profile.tower_formation);
            log.m_battleResult.m_quickBattle = Int(msg, "quick_battle");
            BattleRound last = log.m_roundList[log.m_roundList.Count - 1];
            List<int> dead = new List<int>();
            List<RespMaidChange> maids = new List<RespMaidChange>();
            List<BattleUnit> fighters = log.m_init.Team1Units;
            for (int i = 0; i < fighters.Count; i++)
            {
                if (last.m_curTeam1HPs[i] > 0) continue;
                dead.Add(fighters[i].m_position - 1);
                BattleUnit u = team1.Find(x => x.m_position == fighters[i].m_position);
                MaidInfo maid = p.Info.maidList.Find(x => x.id == u.m_guid);
                maid.towerDead = 1;
                maids.Add(new RespMaidChange { id = maid.id, towerDead = 1 });
            }
            log.m_battleResult.m_deadMaids = dead.ToArray();
            if (log.IsVictory())
            {
                int score = 0;
                foreach (BattleUnit u in team2) score += Array.Find(world.Configure.battlenpcs, x => x.id == u.m_cardID).exp;
                // on to the floor's next node (a guard or its chest), past the empty ones
                TowerConfigure[] floors = TowerFloors(world, towerId);
                TowerConfigure floor = tower.level >= 1 && tower.level <= floors.Length ? floors[tower.level - 1] : null;
                tower.state_record = tower.state;
                do tower.state++; while (floor != null && tower.state < 6 && floor.levelTypes[tower.state - 1] == 0);
                tower.once_score += score;
                log.m_battleResult.m_towerScore = score;
            }
            s.Push("onPlayerChange", World.ToJson(SpendItems(p, log, new RespPlayerChange { maids_mod = maids.ToArray() })));
            s.Push("onTowerChange", World.ToJson(new TowerInfoArray { towerInfoArray = p.Info.towerInfo }));
            PushBattle(s, log, null);
            return null;
        }

        /// <summary>A fight against the assist boss of a player (enemy_player_id) at its level (enemy_boss_lv), alive:
        /// the boss and its clones from assistBossConfigure. A win kills the boss (the player its killer) and gives its
        /// gift boxes (the items whose arg1 names the boss), which the player opens on the result screen
        /// (area.playerHandler.useItem).</summary>
        static JsonObject BossBattle(World world, Session s, JsonObject msg)
        {
            PlayerState p = s.Player;
            int error;
            List<BattleUnit> team1 = FormationUnits(p, msg, out error);
            if (team1 == null) return PushError(s, "onResultOneBattle", error);
            int lv = Int(msg, "enemy_boss_lv");
            PlayerState owner;
            SocBoss boss = FindBoss(world, Long(msg, "enemy_player_id"), lv, out owner);
            if (boss == null || boss.State > 1 || boss.EndTime <= world.Now) return PushError(s, "onResultOneBattle", ERR_NO_SUCH_BATTLE);
            List<BattleUnit> team2 = new List<BattleUnit>();
            List<int> ids = new List<int> { boss.BossId };
            ids.AddRange(boss.Clones);
            for (int i = 0; i < ids.Count; i++)
            {
                AssistBossConfigure conf = Array.Find(world.Configure.assistBossConfigure, x => x.id == ids[i]);
                if (conf != null) team2.Add(conf.GetBattleUnit(i + 5, 1, i + 1, E_BattleUnitType.NPC, lv));
            }
            BattleLog log = Fight(p, team1, team2);
            log.m_battleType = E_BattleType.Boss;
            RespPlayerChange change = null;
            if (log.IsVictory())
            {
                boss.State = 2;
                boss.KillerId = p.Info.id;
                List<int> gifts = new List<int>();
                foreach (BattleUnit u in team2)
                    foreach (ItemConfigure item in world.Configure.items)
                        if (item.arg1 == u.m_cardID) gifts.Add((int)item.ItemId);
                change = Reward(world, p, log, team1, 0, 0, gifts);
            }
            PushBattle(s, log, SpendItems(p, log, change));
            return null;
        }

        /// <summary>Opens items that are boxes (a boxConfig row of that id): each item of the box is added in its
        /// quantity, the box is used up.</summary>
        static JsonObject UseItem(World world, Session s, JsonObject msg)
        {
            PlayerState p = s.Player;
            int id = Int(msg, "itemID"), count = Int(msg, "count", 1);
            ItemInfo box = p.Info.itemList.Find(x => x.configid == id);
            BoxConfigure conf = Array.Find(world.Configure.boxConfig, x => x.BoxId == id);
            if (box == null || box.amount < count || count < 1 || conf == null) return PushError(s, "onPlayerChange", ERR_NO_SUCH_ITEM);
            box.amount -= count;
            List<RespItemChange> added = new List<RespItemChange>(), changed = new List<RespItemChange>();
            int[,] contents = { { conf.item1, conf.item1Quantity }, { conf.item2, conf.item2Quantity }, { conf.item3, conf.item3Quantity },
                                { conf.item4, conf.item4Quantity }, { conf.item5, conf.item5Quantity }, { conf.item6, conf.item6Quantity } };
            for (int i = 0; i < contents.GetLength(0); i++)
            {
                if (contents[i, 0] <= 0 || contents[i, 1] <= 0) continue;
                bool had = p.Info.itemList.Exists(x => x.configid == contents[i, 0]);
                ItemInfo item = world.AddItem(p, contents[i, 0], contents[i, 1] * count);
                (had ? changed : added).Add(new RespItemChange { configid = item.configid, amount = item.amount });
            }
            changed.Add(new RespItemChange { configid = id, amount = box.amount });
            s.Push("onPlayerChange", World.ToJson(new RespPlayerChange { items_add = added.ToArray(), items_mod = changed.ToArray() }));
            return null;
        }

        /// <summary>Sweeps a stage the player has cleared (its record's firstCompeleted) and that allows sweeping: it
        /// costs the stage's AP and one sweep point and gives the stage's experience (to the player and the front
        /// maids), its coins and the collection items not collected yet.</summary>
        static JsonObject SweepStage(World world, Session s, JsonObject msg)
        {
            PlayerState p = s.Player;
            ProfileInfo profile = p.Info.profile;
            int levelId = Int(msg, "levelId"), stageId = Int(msg, "stageId");
            SceneConfigure scene = Array.Find(world.Configure.sceneConfig, x => x.LevelID == levelId && x.StageId == stageId);
            List<StageInfoData> records;
            StageInfoData record = p.Stages.TryGetValue(levelId, out records) ? records.Find(x => x.configid == stageId) : null;
            if (scene == null || scene.Sweep == 0) return PushError(s, "onPlayerChange", ERR_NO_SUCH_BATTLE);
            if (record == null || record.firstCompeleted != 1) return PushError(s, "onPlayerChange", ERR_STAGE_NOT_CLEARED);
            int ap = CurAP(world, p);
            if (ap < scene.requireAP) return PushError(s, "onPlayerChange", ERR_NOT_ENOUGH_AP);
            int points = CurSweepPoint(world, profile);
            if (points < 1) return PushError(s, "onPlayerChange", ERR_NO_SWEEP_POINT);
            SetAP(world, p, ap - scene.requireAP);
            profile.sweepPoint = points - 1;
            profile.lastSweepTime = world.Now;
            List<int> items = new List<int>();
            int[] collect = { scene.LevelItem1ID, scene.LevelItem2ID, scene.LevelItem3ID, scene.LevelItem4ID, scene.LevelItem5ID };
            for (int i = 0; i < collect.Length; i++)
                if (collect[i] > 0 && record.achievementCompeleted[i] == 0) items.Add(collect[i]);
            List<BattleUnit> front = p.Info.GetFrontBattleUnits(E_FormationCategory.Explore);
            BattleLog log = new BattleLog { m_battleResult = new BattleResult() };
            RespPlayerChange change = Reward(world, p, log, front, scene.LevelExp, scene.LevelCoin, items);
            change.profile.AP = profile.AP;
            change.profile.useAPTime = profile.useAPTime;
            change.profile.sweepPoint = profile.sweepPoint;
            change.profile.lastSweepTime = profile.lastSweepTime;
            // the items the player did not have yet are new ones
            List<RespItemChange> added = new List<RespItemChange>(), changed = new List<RespItemChange>();
            foreach (RespItemChange c in change.items_mod) (c.amount == items.FindAll(x => x == c.configid).Count ? added : changed).Add(c);
            change.items_add = added.ToArray();
            change.items_mod = changed.ToArray();
            s.Push("onPlayerChange", World.ToJson(change));
            return null;
        }

        static void RegisterBattle(Server server)
        {
            World world = server.World;

            server.On("area.mapHandler.sweepStage", (s, msg) => SweepStage(world, s, msg));

            // after a sweep: the collection items the player now has are recorded on the stage
            server.On("area.mapHandler.finishSweep", (s, msg) =>
            {
                int levelId = Int(msg, "levelId"), stageId = Int(msg, "stageId");
                List<StageInfoData> records;
                StageInfoData record = s.Player.Stages.TryGetValue(levelId, out records) ? records.Find(x => x.configid == stageId) : null;
                if (record == null) return PushError(s, "onPlayerChange", ERR_STAGE_NOT_CLEARED);
                object a;
                if (msg.TryGetValue("achievement", out a) && a is JsonArray)
                    for (int i = 0; i < ((JsonArray)a).Count && i < record.achievementCompeleted.Length; i++)
                        record.achievementCompeleted[i] = Math.Max(record.achievementCompeleted[i], Convert.ToInt32(((JsonArray)a)[i]));
                s.Push("onPlayerChange", World.ToJson(new RespPlayerChange()));
                return null;
            });

            server.On("area.fightHandler.requestOneBattleSocialBoss", (s, msg) => BossBattle(world, s, msg));

            server.On("area.towerHandler.requestOneBattleTower", (s, msg) => TowerBattle(world, s, msg));

            server.On("area.fightHandler.requestOneBattlePvP", (s, msg) => PvpBattle(world, s, msg));

            // the opponent's battle line
            server.On("area.playerHandler.getTsukkomi", (s, msg) =>
            {
                PlayerState target = world.FindById(Long(msg, "nID"));
                if (target == null) return PushError(s, "onGetTsukkomi", ERR_NO_SUCH_BATTLE);
                s.Push("onGetTsukkomi", new JsonObject { { "id", target.Info.id }, { "tsukkomi", target.DetailsTsukkomi } });
                return null;
            });

            server.On("area.fightHandler.requestOneBattleNPCHelp", (s, msg) => PveBattle(world, s, msg));
            server.On("area.fightHandler.requestOneBattleMaidHelp", (s, msg) => PveBattle(world, s, msg));
        }
    }

    public partial class PlayerState
    {
        /// <summary>The last opponents searched were for the ladder.</summary>
        public bool PvpLadder;
    }
}
