using Assets.Scripts.Menu.MenuStoreUI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the store part: to the lobby, the store's tabs, the message box's buttons.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Signs in through the Mobage stand-in and waits for the lobby (a TestGame made with mobage: true).</summary>
        public void ToLobbyWithMobage()
        {
            Assert.True(RunUntil(() => Singleton<MenuLogin>.ins.IsShown), "the login screen opens");
            // The login button is pressed only after the SDK connect has completed.
            Do("frames 5", "click MenuLogin OnClickBackground");
            Assert.True(RunUntil(() => MobageClient.Instance.IsConnectSDKCompleted), "the Mobage credential is got");
            Do("frames 5", "click MenuLogin OnClickLoginButton");
            Assert.True(RunUntil(() => State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
            Do("frames 3");
        }

        /// <summary>The lobby's store button, then a tab of the store (the name of its checkbox).</summary>
        public void OpenStoreTab(string tab)
        {
            Do("click MenuLobby OnOpenStore", "frames 3", "click " + tab, "frames 3");
            // This is checked once, not waited for, so the three frames after the tab click must
            // be enough for the store to open.
            Assert.True(Singleton<MenuStore>.ins.IsShown, "the store opens");
        }

        /// <summary>Waits for the message box and presses its OK button; gives back its text.</summary>
        public string ConfirmMessage()
        {
            Assert.True(RunUntil(() => MessageBoxText != null), "a message box shows");
            string text = MessageBoxText;
            Do("click MenuMessageBox OnOK", "frames 2");
            return text;
        }

        /// <summary>Waits until the screen shows that text.</summary>
        public void WaitFor(string text)
        {
            // Screen is the player's text dump, so the text may match anywhere in it; the wait is
            // up to 600 frames.
            Assert.True(RunUntil(() => Screen.Contains(text), 600), "the screen shows " + text);
        }
    }
}
