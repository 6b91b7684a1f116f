using System;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the friends part: into the lobby, and waiting for the server's answer.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Runs the commands, then frames until the request they made is answered.</summary>
        public void DoAndWait(params string[] commands)
        {
            Do(commands);
            // The two frames let the commands' request go out before the wait starts, so the check
            // below does not pass before the connecting menu has been shown at all.
            Do("frames 2");
            Assert.True(RunUntil(() => !Singleton<MenuConnecting>.ins.IsShown), "the server answers");
            Do("frames 2");
        }

        /// <summary>OK on the message box, and frames until it has gone.</summary>
        public void CloseMessageBox()
        {
            Do("click MenuMessageBox OnOK");
            Assert.True(RunUntil(() => !Singleton<MenuMessageBox>.ins.IsShown), "the message box closes");
        }

        /// <summary>
        /// The server's own record of that user, not the client's PlayerInfo.
        /// </summary>
        public PlayerState ServerPlayer(string user) { return Server.World.Find(user); }
    }
}
