using Xunit;

namespace Game.Tests
{
    public sealed partial class TestGame
    {
        /// <summary>Logs in and waits until the lobby is up with the login's requests answered.</summary>
        public void EnterLobby(string user = "alice", string password = "secret")
        {
            LogIn(user, password);
            Assert.True(RunUntil(() => State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
            // Thirty frames more, so the requests the login sent are answered before a test reads
            // the lobby.
            Do("frames 30");
        }

        /// <summary>Taps the menu root at these points (as the UI camera reports the hit), in order.</summary>
        public void TapMenuRoot(params UnityEngine.Vector2[] points)
        {
            // Each point is its own tap command, sent in the order given, with the coordinates
            // written into the command as text.
            foreach (UnityEngine.Vector2 p in points) Do("tap MenuManager " + p.x + " " + p.y);
        }

        /// <summary>The text of the label on the active object of that name (or path), else null.</summary>
        public static string Label(string name)
        {
            // Null when no active object has that name, or when it has no UILabel.
            UnityEngine.GameObject go = Host.Player.FindActive(name);
            UILabel label = go == null ? null : go.GetComponent<UILabel>();
            return label == null ? null : label.text;
        }
    }
}
