// Stand-in game server: the tutorials inside a mission (TutorialManager.StartInMission from a newbie entity of
// CMissionEngine): what a tutorial's entity gives when it is done (area.missionHandler.finishEntity).
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>The maids the alchemy tutorial (BGB2_Alchemy) shows the player getting (MenuGetMaidAnim): the
        /// player gets them when its entity is done, in the onPlayerChange push the tutorial waits for to make them
        /// the alchemists of the first pot (area.playerHandler.adjustAlchemyInfo).</summary>
        static readonly int[] ALCHEMY_TUTORIAL_MAIDS = { 1001, 2011 };

        /// <summary>A mission's entity done (finishEntity): a tutorial's entity gives what the tutorial showed.</summary>
        internal static void InMissionEntityDone(World world, Session s, EntityData done)
        {
            if (done.type != ENTITY_NEWBIE || done.value != (int)Tutorial.Alchemy) return;
            JsonArray maids = new JsonArray();
            foreach (int configid in ALCHEMY_TUTORIAL_MAIDS) maids.Add(World.ToJson(world.AddMaid(s.Player, configid)));
            JsonObject push = ProfileChange(s.Player, new JsonObject());
            push["maids_add"] = maids;
            s.Push("onPlayerChange", push);
        }
    }
}
