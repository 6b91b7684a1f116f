using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the feature tutorials' tests.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Taps the feature tutorial's steps, each once it shows, in this order.</summary>
        public void TapClientSteps(params string[] stepIds)
        {
            foreach (string id in stepIds)
            {
                // shown once its delay is over (its text is on)
                Assert.True(RunUntil(() => Singleton<MenuCommonTutorial>.ins.IsShown && CurrentStep.m_data.m_id == id
                    && ((UIMenuCommonTutorial)Singleton<MenuCommonTutorial>.ins.Controller).m_lbText.enabled), "step " + id + " shows");
                TapTutorialStep();
            }
        }

        /// <summary>Runs until no tutorial is on; true when the client kept the feature tutorial as seen.</summary>
        public bool ClientTutorialDone(Tutorial id)
        {
            Assert.True(RunUntil(() => !Singleton<TutorialManager>.ins.IsInTutorial && !Singleton<MenuCommonTutorial>.ins.IsShown), "the tutorial ends");
            // Takes the id list out of the saved JSON; "tutorials":[3,5] gives "3,5", which splits
            // into 3 and 5.
            System.Text.RegularExpressions.Match seen = System.Text.RegularExpressions.Regex.Match(UnityEngine.PlayerPrefs.GetString("CLIENT_TUTORIAL"), "\"tutorials\":\\[([0-9,]*)\\]");
            // Ids are compared as whole strings, so 5 does not match 15. An empty list splits into
            // one empty string, which never matches.
            return seen.Success && System.Array.IndexOf(seen.Groups[1].Value.Split(','), ((int)id).ToString()) >= 0;
        }
    }
}
