using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the world map and exploring tests.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Logs in and opens the world map as the lobby's map button does.</summary>
        public UIMenuWorldMap OpenWorldMap(string user = "alice", bool activityGuideSeen = false)
        {
            LogIn(user, "secret");
            Assert.True(RunUntil(() => State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
            // The record is written after the login, when the local player's id is known; it holds
            // only the activity guide and replaces any other guides saved. For player 7 it reads
            // {"playerID":7,"tutorials":[n]}, where n is (int)Tutorial.Activity.
            if (activityGuideSeen)   // the client's own record of the guides it showed (the activity's: Tutorial.Activity)
                PlayerPrefs.SetString("CLIENT_TUTORIAL", "{\"playerID\":" + Singleton<PlayerInfoManager>.ins.LocalPlayer.id + ",\"tutorials\":[" + (int)Tutorial.Activity + "]}");
            // The prefs are set before the map button is clicked, so the map finds them when it
            // opens.
            Do("frames 3", "click MenuLobby OnMap");
            Assert.True(RunUntil(() => Singleton<MenuWorldMap>.ins.IsShown), "the world map opens");
            return Singleton<MenuWorldMap>.ins.m_menuWorldMap;
        }

        /// <summary>The shown entries of the world map's list (chapters, or the stages of a chapter).</summary>
        public List<GameObject> WorldMapList()
        {
            List<GameObject> shown = new List<GameObject>();
            // Only active children of LevelList count, because hidden entries stay in the
            // hierarchy.
            foreach (Transform t in Singleton<MenuWorldMap>.ins.m_menuWorldMap.LevelList.transform)
                if (t.gameObject.activeInHierarchy) shown.Add(t.gameObject);
            return shown;
        }

        /// <summary>A tap on the shown list entry of that text: the entry takes the press, then the click (which its
        /// button message hands to the map as OnStagePress).</summary>
        public void TapWorldMapEntry(string label)
        {
            // The child Label's text must match exactly; an entry without a Label child throws
            // here.
            GameObject entry = WorldMapList().Find(e => e.transform.FindChild("Label").GetComponent<UILabel>().text == label);
            Assert.NotNull(entry);
            // The press is released (false) before the click, the same order a real tap gives.
            entry.SendMessage("OnPress", false);
            entry.SendMessage("OnClick");
            // Waits up to 400 frames for the map's Move to end, so a following tap does not land
            // while it is still moving.
            RunUntil(() => !Singleton<MenuWorldMap>.ins.m_menuWorldMap.Move, 400);
            Do("frames 5");
        }
    

        /// <summary>From the world map: the chapter, the stage, and the confirm button.</summary>
        public void EnterStage(string chapter, string stage)
        {
            TapWorldMapEntry(chapter);
            // The stage entries appear only after the chapter tap is handled, so a stage tap made
            // before then would find no entry.
            Assert.True(RunUntil(() => WorldMapList().Exists(e => e.transform.FindChild("Label").GetComponent<UILabel>().text == stage)), "the chapter's stages are listed");
            TapWorldMapEntry(stage);
            // Nothing waits after the confirm; RunUntilExploring does that.
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SendMessage("OnConfirm");
        }

        /// <summary>As EnterStage, with the world map's learn mode set first (as the beginner guide sets it).</summary>
        public void EnterStageAs(bool learn, string chapter, string stage)
        {
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.LenrnMode = learn;
            EnterStage(chapter, stage);
        }

        /// <summary>Runs until the stage's map is loaded and shown.</summary>
        public bool RunUntilExploring()
        {
            // Every part must hold at once: the explore state, a path search, the scene shown, map
            // mode, a live main player and the JoyUI object.
            bool shown = RunUntil(() => State is GS_Explore && MonoSingleton<LoadMap>.ins.MapEditorStruct.Pather != null
                && LoadMap.SceneShow && MonoSingleton<LoadMap>.ins.CurrentMode == SelectMode.MapMode && MapPlayer() != null
                && GameObject.Find("JoyUI") != null);
            Do("frames 2");   // the joystick starts
            return shown;
        }

        /// <summary>The main player's sprite on the map.</summary>
        public AniSprite MapPlayer()
        {
            // Null when the list has no live main player.
            return System.Array.Find(Singleton<CharactorList>.ins.SpriteList, x => x.live && x.Type == ObjType.MainPlayer);
        }

        /// <summary>Walks the player to that tile with a finger on the joystick (the stick's centre is stickX, 130 on the
        /// screen: 130 for the left hand, 830 for the right; its reach 80), along the tiles the game's path search
        /// gives; false when it did not get there.</summary>
        public bool WalkTo(int x, int y, System.Func<bool> stopWhen = null, float stickX = 130)
        {
            MapStruct map = MonoSingleton<LoadMap>.ins.MapEditorStruct;
            // Tiles are numbered row by row. With a MapBlockSize of 20, tile (8, 8) is 8*20+8 =
            // 168.
            int goal = y * map.MapBlockSize + x;
            List<int> path = map.Pather.FindPath(map.GetBlockID(MapPlayer().SpriteObject.transform.position), goal);
            // The goal is appended, so the walk ends on the goal tile itself.
            path.Add(goal);
            foreach (int id in path)
            {
                Vector2 target = map.GetBlockPos(id);
                bool reached = RunUntil(() =>
                {
                    if (stopWhen != null && stopWhen()) return true;
                    Vector3 pos = MapPlayer().SpriteObject.transform.position;
                    // Map y runs along world z, and height is left out of the distance.
                    Vector3 d = new Vector3(target.x - pos.x, 0, target.y - pos.z);
                    // A distance under 0.3 counts as being on the tile.
                    if (d.magnitude < 0.3f) return true;
                    Transform cam = Camera.main.transform;
                    Vector3 right = cam.right, forward = cam.forward;
                    // The camera's axes are flattened onto the ground, so up on the stick means
                    // the camera's forward and right on the stick means its right.
                    right.y = 0; forward.y = 0;
                    // The push is scaled by distance and capped at 1, so at 0.5 units away the
                    // stick is pushed halfway and the player slows on nearing the tile.
                    Vector2 dir = new Vector2(Vector3.Dot(d, right.normalized), Vector3.Dot(d, forward.normalized)).normalized * Mathf.Min(1f, d.magnitude);
                    // The stick's reach is 80. With stickX 130 and a full push straight up, the
                    // touch lands at (130, 210).
                    Input.Touch(stickX + dir.x * 80, 130 + dir.y * 80);
                    return false;
                }, 600);
                // The finger is lifted after every tile, reached or not, so no touch is left held.
                Input.Release();
                Do("frames 1");
                if (!reached) return false;
                // stopWhen is checked again here, so the walk ends as soon as it holds, even
                // before the goal.
                if (stopWhen != null && stopWhen()) return true;
            }
            return true;
        }
    }
}
