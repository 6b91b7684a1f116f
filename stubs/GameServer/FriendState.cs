// Stand-in game server: what a player keeps of friends (the friend list, the requests others sent, the messages
// left for them), of the assist boss, the rankings and PVP.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        /// <summary>When the player last logged in (a seed player: the server's start).</summary>
        public int LastLogin;
        /// <summary>The player ids of the friends (both sides hold each other).</summary>
        public readonly List<long> Friends = new List<long>();
        /// <summary>The player ids who asked to be this player's friend and have no answer yet.</summary>
        public readonly List<long> FriendRequests = new List<long>();
        /// <summary>The messages left for this player (friend messages, alchemy assists, ladder and boss records).</summary>
        public readonly List<FriendMessage> Messages = new List<FriendMessage>();
        /// <summary>The friends who helped the alchemy now running (cleared when a new one starts).</summary>
        public readonly List<long> AlchemyHelpers = new List<long>();
        /// <summary>The helper picked for the next stage (area.pveHandler.setAssist), 0 for none.</summary>
        public long AssistHelper;
        /// <summary>The assist bosses that appeared to this player (area.socbossHandler.*).</summary>
        public readonly List<SocBoss> SocBosses = new List<SocBoss>();
        /// <summary>The opponents the last PVP search found (area.pvpHandler.refreshPVPEntity gives them again).</summary>
        public readonly List<long> PVPOpponents = new List<long>();
        public int PVPChip;
        /// <summary>The temple guard (an NPC of pvpTemples) that fights for this player, and its record.</summary>
        public int GuardId, GuardSucceed, GuardFailed, GuardTimes;
        /// <summary>The ladder matches played this season, and the day (days since 1970) of the last worship.</summary>
        public int LadderTimes;
        public int WorshipDay = -1;
    }

    /// <summary>One message as area.friendHandler.requestLeaveMessage lists it (FriendMessageInfo).</summary>
    public class FriendMessage
    {
        public long FromId;
        /// <summary>0: a message, 1: an alchemy assist (words a text key), 2: a ladder record, 3: an assist boss record.</summary>
        public int Type;
        public string Words;
        public int Time;
    }
}

    /// <summary>An assist boss of a player, as AssistBossInfo shows it.</summary>
    public class SocBoss
    {
        public int Lv;
        public int BossId;
        /// <summary>0 open, 1 back again, 2 killed (rewards to take), 3 waiting to come back.</summary>
        public int State;
        public int RebirthTime;
        public int EndTime;
        public readonly List<int> Clones = new List<int>();
        public long KillerId;
        /// <summary>The players who attacked it, and those who took their reward.</summary>
        public readonly List<long> Attackers = new List<long>();
        public readonly List<long> Rewarded = new List<long>();
    }
