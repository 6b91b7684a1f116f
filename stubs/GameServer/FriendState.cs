// Stand-in game server: what a player keeps of friends (the friend list, the requests others sent, the messages
// left for them), of the assist boss, the rankings and PVP.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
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
