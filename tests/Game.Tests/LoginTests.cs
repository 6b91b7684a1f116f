/*
 * Logs a TestGame client into its in-process server with given credentials and checks where each
 * login ends up: the lobby, the beginner guide, or a message box while the state stays GS_Startup.
 * Each test waits with RunUntil and asserts its result, then reads labels from Screen, the
 * message-box text or the server's World.
 */
using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        [Fact]
        public void KnownPlayerLogsInToTheLobbyWithTheServersData()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("alice", "secret");
                // The wait needs both GS_Lobby and the lobby menu showing, because the state can
                // change before the menu is up.
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
                // A few frames run before Screen is read, so the player labels are checked after
                // the lobby has been running rather than on its first frame.
                game.Do("frames 3");
                string screen = game.Screen;
                Assert.Contains("m_lbPlayerName \"Alice\"", screen);
                Assert.Contains("m_lbPlayerLevel \"12\"", screen);
                // The closing quote is left off, so any gold text that starts with 120 passes.
                Assert.Contains("m_lbGold \"120", screen);
            }
        }

        [Fact]
        public void EmptyUserNameGivesTheCodesOwnFailure()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("", "secret");
                Assert.True(game.RunUntil(() => game.MessageBoxText != null));
                // The expected text comes from Localization, so the test holds whatever the
                // language table says for that key.
                Assert.Equal(Localization.instance.Get("Assets.Scripts.Menu.MenuLoginUI.States.StateConnectToGameServerWithUserID_ErrorUserIDOrName"), game.MessageBoxText);
                Assert.IsType<GS_Startup>(game.State);
            }
        }

        [Fact]
        public void WrongPasswordIsToldInWordsNotByItsTextKey()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("alice", "wrong");
                Assert.True(game.RunUntil(() => game.MessageBoxText != null));
                // A key-shaped text, such as letters or digits joined by an underscore, would
                // match this pattern, so it catches a raw key shown in place of its translation.
                Assert.DoesNotMatch("[A-Za-z0-9]_[A-Za-z0-9]", game.MessageBoxText);
                Assert.IsType<GS_Startup>(game.State);
            }
        }

        [Fact]
        public void NewPlayerGoesToTheBeginnerGuide()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("newcomer", "pw");
                Assert.True(game.RunUntil(() => game.State is GS_Tutorial), "the beginner guide starts");
                // The server's World now holds a record for the new name.
                Assert.NotNull(game.Server.World.Find("newcomer"));
            }
        }

        [Fact]
        public void MobageUserSignsInThroughTheAuthServerAndReachesTheLobby()
        {
            using (TestGame game = new TestGame(mobage: true))
            {
                Assert.True(game.RunUntil(() => Singleton<MenuLogin>.ins.IsShown));
                game.Do("frames 5", "click MenuLogin OnClickBackground");
                // The Mobage SDK step has to finish, with a server list, before the login button
                // can be used.
                Assert.True(game.RunUntil(() => MobageClient.Instance.IsConnectSDKCompleted), "the Mobage credential is got");
                Assert.NotEmpty(MobageClient.Instance.ServersInfo);
                game.Do("frames 5", "click MenuLogin OnClickLoginButton");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby), "the lobby opens");
                game.Do("frames 3");
                Assert.Contains("m_lbPlayerName \"Mobage Player\"", game.Screen);
            }
        }

        [Fact]
        public void VersionMismatchAtTheGateIsRefused()
        {
            using (TestGame game = new TestGame())
            {
                // The server reports a different version than the client, so the gate refuses the
                // login.
                game.Server.Version = "2.0.0";
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.MessageBoxText != null));
                Assert.Equal(Localization.instance.Get("Assets.Scripts.Menu.MenuLoginUI.States.StateConnectToGameServerWithUserID_QueryConnector_VersionNotMatched"), game.MessageBoxText);
            }
        }
    }
}
