using UnityEngine;

namespace Game.Tests
{
    public sealed partial class TestGame
    {
        /// <summary>A tap on a list node whose UIButtonMessage sends METHOD with the node to the menu's root
        /// (the node is found under the root by its path).</summary>
        public void Tap(MonoBehaviour menu, string method, string nodePath)
        {
            Transform node = menu.transform.Find(nodePath);
            // Fails with the path when no node is under the menu at that path, before the send
            // below would throw.
            Xunit.Assert.True(node != null, "no node " + nodePath);
            // No frames are run here; callers wait for whatever the tap starts.
            menu.gameObject.SendMessage(method, node.gameObject);
        }
    }
}
