using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the beginner guide's last stage (BGS2_Explore).</summary>
    public sealed partial class TestGame
    {
        /// <summary>The guide's learn stage: the joystick's hand (right), then a walk to the door, whose end panel is tapped.</summary>
        public void PlayGuideLearnStage()
        {
            Assert.True(RunUntil(() => Singleton<MenuVrJoyBox>.ins.IsShown), "the joystick's hand is asked");
            // The right hand, so the stick's centre is at x 830 for the walk below.
            Singleton<MenuVrJoyBox>.ins.Controller.SendMessage("OnRight");
            Assert.True(RunUntilExploring(), "the learn stage's map is explored");
            LoadMap map = MonoSingleton<LoadMap>.ins;
            // The walk stops as soon as the end panel shows, even before tile (8, 8) is reached.
            Assert.True(WalkTo(8, 8, () => map.PopSceneOverUI.activeSelf, stickX: 830), "the door ends the lesson");
            map.PopSceneOverUIObj.SendMessage("OnPanelPress");
        }
    }
}
