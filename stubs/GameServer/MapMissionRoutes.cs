// Stand-in game server: the main-story missions (area.missionHandler.getMissionInfo, startMission, finishEntity), as
// CMissionEngine asks for them: the player's mission and its state, the entities of a mission from its table row
// (and the stages of the scene table whose questID names it, explored in it), and the mission's end moving the player
// on to the next mission of the table; the side quests (getBranchInfo, startOneBranch, finishBranchEntity) as
// CBranchEngine asks for them, each open when the player has what it needs.
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public partial class PlayerState
    {
        /// <summary>The entities of the mission started (area.missionHandler.startMission).</summary>
        public List<EntityData> MissionEntities;
        /// <summary>The side quest started and its entities (area.missionHandler.startOneBranch).</summary>
        public int BranchId;
        public List<EntityData> BranchEntities;
    }

    public static partial class Routes
    {
        const int ERR_MISSION_LOCKED = 9004, ERR_NO_MISSION = 9005;
        const int ENTITY_DIALOG = 1, ENTITY_BATTLE = 2, ENTITY_EXPLORE = 4, ENTITY_NEWBIE = 5;
        const int ACTION_NEXT_ENTITY = 1, ACTION_MISSION_FINISHED = 2, ACTION_AUTO_NEXT_ENTITY = 4;
        const int BRANCH_INIT = 0, BRANCH_OPEN = 1, BRANCH_FINISHED = 7;

        /// <summary>A side quest's state for the player: what the player's record says, or open where the player has
        /// its item and maids (as CBranchEngine.CanOneBranchRun checks them), else not yet.</summary>
        static BranchInfo Branch(World world, PlayerState p, BranchConfigure bc)
        {
            BranchInfo info = Array.Find(p.Info.branchInfo, x => x.branchid == bc.id);
            if (info == null)
            {
                info = new BranchInfo { branchid = bc.id, state = BRANCH_INIT };
                List<BranchInfo> all = new List<BranchInfo>(p.Info.branchInfo);
                all.Add(info);
                p.Info.branchInfo = all.ToArray();
            }
            if (info.state == BRANCH_INIT && HasItem(p, bc.condition_item) && Array.TrueForAll(new[] { bc.condition_maid1, bc.condition_maid2, bc.condition_maid3, bc.condition_maid4 },
                    maid => maid <= 0 || p.Info.maidList.Exists(m => m.configid == maid)))
                info.state = BRANCH_OPEN;
            return info;
        }

        static void PushBranchInfo(World world, Session s)
        {
            JsonArray infos = new JsonArray();
            foreach (BranchConfigure bc in world.Configure.branchs) infos.Add(World.ToJson(Branch(world, s.Player, bc)));
            s.Push("onBranchInfo", new JsonObject { { "branchInfoArray", infos } });
        }

        /// <summary>The player's mission: the first of the table for a player who has none; a mission whose level
        /// and items the player has is open (state 1 on), else locked (state 0).</summary>
        static MissionConfigure CurrentMission(World world, PlayerState p)
        {
            ProfileInfo pr = p.Info.profile;
            MissionConfigure[] missions = world.Configure.missions;
            MissionConfigure mc = Array.Find(missions, x => x.id == pr.missionId);
            if (mc == null && missions.Length > 0)
            {
                mc = missions[0];
                pr.missionId = mc.id;
                pr.missionState = 0;
            }
            if (mc == null) return null;
            pr.missionChapter = mc.chapter;
            if (pr.missionState == 0 && pr.lv >= mc.condition_level && HasItem(p, mc.condition_item1) && HasItem(p, mc.condition_item2))
                pr.missionState = 1;
            return mc;
        }

        static bool HasItem(PlayerState p, int configid)
        {
            return configid <= 0 || p.Info.itemList.Exists(x => x.configid == configid && x.amount > 0);
        }

        /// <summary>A mission's entities from a state on: its dialogues (a newbie mission's guides), the stages whose
        /// questID is the mission explored after the opening, and for a battle mission its battles.</summary>
        static List<EntityData> MissionEntities(StaticConfigure conf, MissionConfigure mc, int fromState)
        {
            List<EntityData> list = new List<EntityData>();
            for (int state = Math.Max(1, fromState); state <= 6; state++)
            {
                int dialog = mc.GetDialogIdByIndex(state);
                if (dialog != 0) list.Add(new EntityData { state = state, type = mc.type == ENTITY_NEWBIE ? ENTITY_NEWBIE : ENTITY_DIALOG, value = dialog });
                if (state == 2)
                    foreach (SceneConfigure sc in conf.sceneConfig)
                        if (sc.questID == mc.id) list.Add(new EntityData { state = state, type = ENTITY_EXPLORE, level = sc.LevelID, stage = sc.StageId });
                int battle = mc.type == ENTITY_BATTLE ? mc.GetBattleIdByIndex(state) : 0;
                if (battle != 0) list.Add(new EntityData { state = state, type = ENTITY_BATTLE, boss = battle });
            }
            return list;
        }

        /// <summary>The entity the player goes on to: an exploration puts them in its stage, as entering it from the world
        /// map does, without its AP (the client sends no enterStage for it).</summary>
        static void EnterEntity(PlayerState p, EntityData next)
        {
            if (next.type != ENTITY_EXPLORE) return;
            p.InLevel = next.level;
            p.InStage = next.stage;
            p.OpenedBoxes.Clear();
            p.StageItems.Clear();
        }

        static void RegisterMapMissions(Server server)
        {
            World world = server.World;

            server.On("area.missionHandler.getMissionInfo", (s, msg) =>
            {
                MissionConfigure mc = CurrentMission(world, s.Player);
                ProfileInfo pr = s.Player.Info.profile;
                s.Push("onMissionInfo", new JsonObject { { "chapter", mc == null ? -1 : mc.chapter }, { "missionId", pr.missionId }, { "state", pr.missionState } });
                return null;
            });

            server.On("area.missionHandler.startMission", (s, msg) =>
            {
                PlayerState p = s.Player;
                MissionConfigure mc = CurrentMission(world, p);
                if (mc == null || mc.id != Int(msg, "missionId")) return Error(ERR_NO_MISSION);
                if (p.Info.profile.missionState == 0) return Error(ERR_MISSION_LOCKED);
                p.MissionEntities = MissionEntities(world.Configure, mc, p.Info.profile.missionState);
                if (p.MissionEntities.Count == 0) return Error(ERR_NO_MISSION);
                EnterEntity(p, p.MissionEntities[0]);
                JsonArray entities = new JsonArray();
                foreach (EntityData e in p.MissionEntities) entities.Add(World.ToJson(e));
                s.Push("onStartMission", new JsonObject { { "entityDataArray", entities }, { "dialogFail", mc.dialog_fail }, { "buddy", mc.buddy } });
                return null;
            });

            server.On("area.missionHandler.getBranchInfo", (s, msg) =>
            {
                PushBranchInfo(world, s);
                return null;
            });

            // a side quest's dialogues from its state on (start, 1-4, finish)
            server.On("area.missionHandler.startOneBranch", (s, msg) =>
            {
                PlayerState p = s.Player;
                BranchConfigure bc = Array.Find(world.Configure.branchs, x => x.id == Int(msg, "branchId"));
                if (bc == null) return Error(ERR_NO_MISSION);
                BranchInfo info = Branch(world, p, bc);
                if (info.state == BRANCH_INIT || info.state == BRANCH_FINISHED) return Error(ERR_MISSION_LOCKED);
                p.BranchId = bc.id;
                p.BranchEntities = new List<EntityData>();
                for (int state = info.state; state < BRANCH_FINISHED; state++)
                {
                    int dialog = bc.GetDialogIdByIndex(state);
                    if (dialog != 0) p.BranchEntities.Add(new EntityData { state = state, type = ENTITY_DIALOG, value = dialog });
                }
                if (p.BranchEntities.Count == 0) return Error(ERR_NO_MISSION);
                JsonArray entities = new JsonArray();
                foreach (EntityData e in p.BranchEntities) entities.Add(World.ToJson(e));
                s.Push("onStartOneBranch", new JsonObject { { "entityDataArray", entities }, { "dialogFail", bc.dialog_fail }, { "buddy", bc.buddy } });
                return null;
            });

            // a side quest's entity done; the last one finishes it and gives its item rewards
            server.On("area.missionHandler.finishBranchEntity", (s, msg) =>
            {
                PlayerState p = s.Player;
                int index = Int(msg, "arrayIndex", -1);
                BranchConfigure bc = Array.Find(world.Configure.branchs, x => x.id == p.BranchId);
                if (bc == null || p.BranchEntities == null || Int(msg, "branchId") != p.BranchId || index < 0 || index >= p.BranchEntities.Count) return Error(ERR_NO_MISSION);
                BranchInfo info = Branch(world, p, bc);
                JsonObject finish = new JsonObject();
                if (index == p.BranchEntities.Count - 1)
                {
                    info.state = BRANCH_FINISHED;
                    p.BranchEntities = null;
                    finish["action"] = ACTION_MISSION_FINISHED;
                    int[,] rewards = { { bc.reward1_type, bc.reward1 }, { bc.reward2_type, bc.reward2 } };
                    for (int i = 0; i < 2; i++)
                    {
                        if (rewards[i, 0] != 1 || rewards[i, 1] <= 0) continue;
                        world.AddItem(p, rewards[i, 1], 1);
                        finish["type" + (i + 1)] = 1;
                        finish["item" + (i + 1)] = rewards[i, 1];
                        finish["quantity" + (i + 1)] = 1;
                    }
                }
                else
                {
                    info.state = p.BranchEntities[index + 1].state;
                    finish["action"] = ACTION_AUTO_NEXT_ENTITY;
                }
                s.Push("onFinishBranchEntity", finish);
                return null;
            });

            // an entity done: the mission goes on from the next state; the last one ends it and opens the next mission
            server.On("area.missionHandler.finishEntity", (s, msg) =>
            {
                PlayerState p = s.Player;
                ProfileInfo pr = p.Info.profile;
                int index = Int(msg, "arrayIndex", -1);
                if (p.MissionEntities == null || Int(msg, "missionId") != pr.missionId || index < 0 || index >= p.MissionEntities.Count) return Error(ERR_NO_MISSION);
                EntityData done = p.MissionEntities[index];
                InMissionEntityDone(world, s, done);
                int action;
                if (done.state == 6 || index == p.MissionEntities.Count - 1)
                {
                    MissionConfigure[] missions = world.Configure.missions;
                    int at = Array.FindIndex(missions, x => x.id == pr.missionId);
                    if (at + 1 < missions.Length)
                    {
                        pr.missionId = missions[at + 1].id;
                        pr.missionChapter = missions[at + 1].chapter;
                    }
                    pr.missionState = 0;
                    p.MissionEntities = null;
                    action = ACTION_MISSION_FINISHED;
                }
                else
                {
                    pr.missionState = p.MissionEntities[index + 1].state;
                    EnterEntity(p, p.MissionEntities[index + 1]);
                    action = done.type == ENTITY_BATTLE || done.type == ENTITY_EXPLORE ? ACTION_NEXT_ENTITY : ACTION_AUTO_NEXT_ENTITY;
                }
                s.Push("onFinishEntity", new JsonObject { { "action", action } });
                return null;
            });
        }
    }
}
