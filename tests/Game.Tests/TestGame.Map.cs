using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the world map and exploring tests.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Logs in and opens the world map as the lobby's map button does.</summary>
        public UIMenuWorldMap OpenWorldMap(string user = "alice")
        {
            LogIn(user, "secret");
            Assert.True(RunUntil(() => State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
            Do("frames 3", "click MenuLobby OnMap");
            Assert.True(RunUntil(() => Singleton<MenuWorldMap>.ins.IsShown), "the world map opens");
            return Singleton<MenuWorldMap>.ins.m_menuWorldMap;
        }

        /// <summary>The shown entries of the world map's list (chapters, or the stages of a chapter).</summary>
        public List<GameObject> WorldMapList()
        {
            List<GameObject> shown = new List<GameObject>();
            foreach (Transform t in Singleton<MenuWorldMap>.ins.m_menuWorldMap.LevelList.transform)
                if (t.gameObject.activeInHierarchy) shown.Add(t.gameObject);
            return shown;
        }

        /// <summary>A tap on the shown list entry of that text: the entry takes the press, the map its OnStagePress.</summary>
        public void TapWorldMapEntry(string label)
        {
            GameObject entry = WorldMapList().Find(e => e.transform.FindChild("Label").GetComponent<UILabel>().text == label);
            Assert.NotNull(entry);
            entry.SendMessage("OnPress", false);
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SendMessage("OnStagePress");
            RunUntil(() => !Singleton<MenuWorldMap>.ins.m_menuWorldMap.Move, 400);
            Do("frames 5");
        }
    }
}
