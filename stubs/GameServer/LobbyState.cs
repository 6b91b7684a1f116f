// Stand-in game server: what the lobby part keeps of a player (hint flags, gift codes taken, profile texts).
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        /// <summary>The lobby's hint flags (E_HintType bits: new mail, friend request...) not yet cleared.</summary>
        public uint NotifyFlag;
        /// <summary>The player's three battle spells, tab-separated (PlayerDetails.tsukkomi), and signature.</summary>
        public string DetailsTsukkomi = string.Empty, DetailsSignature = string.Empty;
        /// <summary>The gift codes the player has redeemed.</summary>
        public readonly HashSet<string> UsedGiftCodes = new HashSet<string>();
    }
}
