using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the tutorials before a mission: the server's player set to a tutorial, then from the lobby to it.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Sets the server's alice to that tutorial before a mission (a few maids more), logs
        /// in and opens it from the lobby's mission button; gives back alice's server state.</summary>
        public GameServer.PlayerState OpenTutorialBeforeMission(int tutorialIndex, int lv = 12)
        {
            GameServer.PlayerState alice = Server.World.Find("alice");
            // The profile is set on the server before the login, so the client starts at that
            // tutorial.
            alice.Info.profile.tutorialIndex = tutorialIndex;
            alice.Info.profile.lv = lv;
            foreach (int id in new[] { TutorialManager.MAID4, TutorialManager.MAID3 }) // with the guide's two in her formation
                Server.World.AddMaid(alice, id);
            if (tutorialIndex >= 2) { Server.World.AddMaid(alice, 1004); Server.World.AddMaid(alice, 2028); } // given after the shop's
            EnterLobby();
            // The tutorial is opened from the lobby's mission button.
            Do("frames 5", "click MenuLobby OnMission");
            Assert.True(RunUntil(() => Singleton<MenuTutorial>.ins.IsShown), "the tutorial before the mission shows");
            return alice;
        }

        /// <summary>Taps through the new maids' animation (one tap a maid), then closes the screen of the maids got.</summary>
        public void TakeNewMaids(int count)
        {
            Assert.True(RunUntil(() => Singleton<MenuGetMaid>.ins.IsShown && Singleton<MenuGetMaidAnim>.ins.IsShown), "the new maids are shown");
            // One tap per maid, 30 frames apart. With fewer taps than maids the animation stays up
            // and the assert below fails after 100 frames.
            for (int i = 0; i < count; i++) Do("frames 30", "click MenuGetMaidAnim OnClicked");
            Assert.True(RunUntil(() => !Singleton<MenuGetMaidAnim>.ins.IsShown, 100), "each maid's animation was tapped");
            // Back is pressed only after the animation has closed.
            Do("frames 5", "click MenuGetMaid OnBack");
        }
    }
}
