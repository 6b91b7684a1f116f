using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the beginner guide's middle stages.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Taps that many tutorial steps, one after another.</summary>
        public void TapTutorialSteps(int count)
        {
            // Each call waits for its own step, so a step that never shows fails inside that call.
            for (int i = 0; i < count; i++) TapTutorialStep();
        }

        /// <summary>Taps through the maid welcome (MenuGetMaidAnim) once it shows, until it closes.</summary>
        public void TapThroughGetMaidAnim()
        {
            Assert.True(RunUntil(() => Singleton<MenuGetMaidAnim>.ins.IsShown), "the new maid is welcomed");
            // Taps until the welcome is gone rather than a fixed number of times, with at most 100
            // taps.
            Assert.True(TapUntil("send MenuGetMaidAnim OnClicked", () => !Singleton<MenuGetMaidAnim>.ins.IsShown), "the welcome ends");
        }

        /// <summary>The texts of the active labels of that name under the object of that name or path.</summary>
        public List<string> LabelTexts(string under, string name)
        {
            List<string> texts = new List<string>();
            GameObject root = Host.Player.FindActive(under);
            // An empty list when there is no such object.
            if (root == null) return texts;
            foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
                if (label.name == name && label.gameObject.activeInHierarchy) texts.Add(label.text);
            return texts;
        }
    }
}
