using UnityEngine;

namespace Game.Tests
{
    public sealed partial class TestGame
    {
        /// <summary>Logs in and waits for the lobby.</summary>
        public void ToLobby(string user)
        {
            LogIn(user, "secret");
            Xunit.Assert.True(RunUntil(() => State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
            Do("frames 3");
        }

        /// <summary>A tap on a list node whose UIButtonMessage sends METHOD with the node to the menu's root
        /// (the node is found under the root by its path).</summary>
        public void Tap(MonoBehaviour menu, string method, string nodePath)
        {
            Transform node = menu.transform.Find(nodePath);
            Xunit.Assert.True(node != null, "no node " + nodePath);
            menu.gameObject.SendMessage(method, node.gameObject);
        }

        /// <summary>Confirms the message box shown (its OK button).</summary>
        public void ConfirmMessage()
        {
            Xunit.Assert.True(RunUntil(() => MessageBoxText != null), "a message box opens");
            Do("click MenuMessageBox OnOK", "frames 3");
        }
    }
}
