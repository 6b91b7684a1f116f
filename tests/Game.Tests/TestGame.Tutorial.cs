using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the tutorials and the beginner guide.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Taps the shown tutorial step as its kind asks (the screen, the area, or the drag to the drop).</summary>
        public void TapTutorialStep()
        {
            Assert.True(RunUntil(() => Singleton<MenuCommonTutorial>.ins.IsShown && Host.Player.FindActive("m_lbText") != null), "a tutorial step shows");
            // Thirty frames before the tap, once the step's text is up.
            Do("frames 30");
            // DragAndDrop drags between the two colliders, ClickArea clicks the area, and every
            // other kind taps the screen.
            E_TutorialType type = CurrentStep.m_data.m_type;
            if (type == E_TutorialType.DragAndDrop) Do("drag m_transDragCollider m_transDropCollider");
            else Do("click MenuCommonTutorial " + (type == E_TutorialType.ClickArea ? "OnAreaClicked" : "OnScreenClicked"));
            Do("frames 5");
        }

        /// <summary>The step the tutorial menu shows.</summary>
        public TutorialCommand CurrentStep
        {
            get
            {
                // m_tuCommand is a private instance field read by reflection; if it is renamed,
                // GetField returns null and this throws.
                return (TutorialCommand)typeof(UIMenuCommonTutorial).GetField("m_tuCommand", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .GetValue(Singleton<MenuCommonTutorial>.ins.Controller);
            }
        }

        /// <summary>Taps through the guide's dialogue until the plot menu closes.</summary>
        public void TapThroughDialogue()
        {
            Assert.True(RunUntil(() => Singleton<MenuPlot>.ins.IsShown), "the dialogue shows");
            // At most 20 taps; the assert after the loop catches a dialogue that is longer than
            // that.
            for (int i = 0; i < 20 && Singleton<MenuPlot>.ins.IsShown; i++)
            {
                // Each tap waits until the black screen is gone.
                RunUntil(() => !Singleton<MenuBlackScreen>.ins.IsShown);
                Do("frames 40", "click PlotInput");
            }
            Assert.True(RunUntil(() => !Singleton<MenuPlot>.ins.IsShown), "the dialogue ends");
        }

        /// <summary>The text of the label on the active object of that name.</summary>
        public string LabelText(string name)
        {
            // Null when no active object has that name, or when it has no UILabel.
            GameObject go = Host.Player.FindActive(name);
            UILabel label = go == null ? null : go.GetComponent<UILabel>();
            return label == null ? null : label.text;
        }
    }
}
