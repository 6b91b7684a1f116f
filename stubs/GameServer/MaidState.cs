// Stand-in game server: what the server keeps of a player for the maid routes.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        /// <summary>The maids (configure ids) defeated in the player's last won battle, which she may capture once each
        /// (area.fightHandler.battleCaptureMaid); the battle's route fills it.</summary>
        public readonly List<int> CatchableMaids = new List<int>();
    }
}
