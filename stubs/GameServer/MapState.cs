// Stand-in game server: what the server keeps of the stage a player is exploring (area.mapHandler.enterStage
// up to finishStage or leaveStage).
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        /// <summary>The level and stage entered (0: none).</summary>
        public int InLevel, InStage;
        /// <summary>The treasure boxes opened in this run of the stage.</summary>
        public readonly List<int> OpenedBoxes = new List<int>();
        /// <summary>The items the boxes of this run gave.</summary>
        public readonly List<int> StageItems = new List<int>();
    }
}
