using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the maid tests: a player with maids in the server's state, and taps on list nodes as their
    /// buttons send them to the menu.</summary>
    public sealed partial class TestGame
    {
        public PlayerState Alice { get { return Server.World.Find("alice"); } }
        public PlayerInfo LocalPlayer { get { return Singleton<PlayerInfoManager>.ins.LocalPlayer; } }

        /// <summary>Alice gets maids of these configure ids on the server, then logs in to the lobby.</summary>
        public List<MaidInfo> EnterLobbyWithMaids(params int[] configids)
        {
            List<MaidInfo> maids = new List<MaidInfo>();
            // The maids are added on the server before the login, so the client receives them with
            // its first player data.
            foreach (int id in configids) maids.Add(Server.World.AddMaid(Alice, id));
            LogIn("alice", "secret");
            Assert.True(RunUntil(() => State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
            Do("frames 3");
            return maids;
        }

        /// <summary>The shown list node (a UICKListItem) whose node matches, as the screen shows it.</summary>
        public GameObject Node<TItem>(Func<TItem, bool> match) where TItem : Component
        {
            // Every loaded TItem is searched, but only active ones whose direct parent is
            // m_transItemRoot count, so nodes that are hidden or sit elsewhere are skipped.
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(TItem)))
            {
                TItem item = (TItem)o;
                if (item.gameObject.activeInHierarchy && item.transform.parent != null && item.transform.parent.name == "m_transItemRoot" && match(item))
                    return item.gameObject;
            }
            // Null when none matches; Tap then fails its NotNull check.
            return null;
        }

        /// <summary>In the open MenuMaidSelection: taps the maids of these ids, then OK.</summary>
        public void Select(params long[] maidIds)
        {
            Assert.True(RunUntil(() => Singleton<MenuMaidSelection>.ins.IsShown), "the maid selection opens");
            // Ids are tapped in the order given; an id with no shown node fails in Tap.
            foreach (long id in maidIds)
                Tap("MenuMaidSelection", "OnMaidClicked", Node<UIMaidSelNode>(x => x.m_node != null && x.m_node.m_info.id == id));
            Do("click MenuMaidSelection OnOK", "frames 30");
        }

        /// <summary>Taps (the command) now and again, as a player taps through an animation, until the condition holds.</summary>
        public bool TapUntil(string command, Func<bool> condition)
        {
            // At most 100 taps, each followed by up to 20 frames of waiting, so about 2000 frames
            // before this gives up and returns false.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Do(command);
                RunUntil(condition, 20);
            }
            return condition();
        }

        /// <summary>The text of the message box, after running until one shows; then closes it.</summary>
        public string TakeMessage()
        {
            Assert.True(RunUntil(() => MessageBoxText != null), "a message shows");
            // The text is read before OK is pressed, because once the box closes MessageBoxText
            // gives null.
            string text = MessageBoxText;
            Do("click MenuMessageBox OnOK", "frames 5");
            return text;
        }

        /// <summary>A tap on a node whose button sends METHOD with the node to its menu.</summary>
        public void Tap(string menu, string method, GameObject node)
        {
            Assert.NotNull(node);
            // The message goes straight to the menu's object with the node, as the node's button
            // would send it, without any hit test.
            Host.Player.FindActive(menu).SendMessage(method, node);
            Do("frames 3");
        }
    }
}
