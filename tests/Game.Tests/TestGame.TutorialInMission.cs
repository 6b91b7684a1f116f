using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the tutorials inside a mission.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Logs in as the player who stands at the tutorials' mission (from that entity's state on) and
        /// enters it as the lobby's mission button and the mission menu do.</summary>
        public GameServer.PlayerState EnterTutorialMission(int state)
        {
            GameServer.PlayerState p = Server.World.Find("inmission");
            // Set on the server before the login, so the client starts from that mission state.
            p.Info.profile.missionState = state;
            LogIn("inmission", "secret");
            Assert.True(RunUntil(() => State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
            Do("frames 5", "click MenuLobby OnMission");
            // Waits until the hint text is filled, not only until the menu shows, before Enter is
            // clicked.
            Assert.True(RunUntil(() => Singleton<MenuMission>.ins.IsShown && Singleton<MenuMission>.ins.m_menuCtrl.m_lbHintText.text != ""), "the missions open");
            Do("click MenuMission OnEnter");
            return p;
        }

        /// <summary>Goes through a tutorial until the condition holds: taps its steps, its dialogues, the maids it
        /// shows, its story book and its battle's result; gives the ids of the steps shown.</summary>
        public List<string> TapThroughTutorial(Func<bool> until)
        {
            List<string> steps = new List<string>();
            // At most 80 rounds, and each round waits up to 8000 frames for the next screen to
            // handle.
            for (int i = 0; i < 80 && !until(); i++)
            {
                RunUntil(() => until() || Singleton<MenuCommonTutorial>.ins.IsShown || Singleton<MenuPlot>.ins.IsShown || Singleton<MenuGetMaidAnim>.ins.IsShown
                    || Singleton<MenuStoryBook>.ins.IsShown || Singleton<MenuBattleResultPVE>.ins.IsShown, 8000);
                // until is checked again after the wait, so nothing more is tapped once it holds.
                if (until()) break;
                // Dialogue, new maid, story book and battle result are handled first; a tutorial
                // step is read only when none of them shows.
                if (Singleton<MenuPlot>.ins.IsShown)
                {
                    RunUntil(() => !Singleton<MenuBlackScreen>.ins.IsShown);
                    Do("frames 40", "click PlotInput");
                }
                else if (Singleton<MenuGetMaidAnim>.ins.IsShown) Do("frames 60", "click MenuGetMaidAnim OnClicked");
                else if (Singleton<MenuStoryBook>.ins.IsShown) Do("frames 60", "click MenuStoryBook OnOK");
                else if (Singleton<MenuBattleResultPVE>.ins.IsShown) Do("frames 30", "click MenuBattleResultPVE OnOK", "frames 30");
                else
                {
                    // The step's id is taken before the tap moves the tutorial on.
                    steps.Add(CurrentStep.m_data.m_id);
                    TapTutorialStep();
                    // Twenty-five frames more, for the next screen to start.
                    Do("frames 25");
                }
            }
            Assert.True(until(), "the tutorial gets there");
            return steps;
        }
    }
}
