/*
 * Exercises the lobby and the menus reached from it by driving a client against an in-process game
 * server. Most tests build a TestGame in a using block and seed server-side player state, mostly
 * the player "alice". They then enter the lobby and script clicks, typing and frame steps through
 * Do. Answers that arrive asynchronously are polled with RunUntil, and the tests check both the
 * client's screen, labels and singletons and the server's records. Tests that change static state
 * restore it in finally blocks, and the bulletin editor test runs its own Host.Player outside
 * TestGame.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    public class LobbyTests
    {
        /// <summary>
        /// Resolves a localization key through the shared Localization instance, so expected texts
        /// follow the loaded language table rather than literal strings.
        /// </summary>
        static string L(string key) { return Localization.instance.Get(key); }

        [Fact]
        public void LobbyShowsThePlayerAsksForHintsAndStagesAndItsButtonsOpenTheirMenus()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                // Sets only the friend-request bit, so clearing that one hint later must bring the
                // whole server flag back to 0.
                alice.NotifyFlag = (uint)E_HintType.NewFriendRequest;
                // Seeds one record for stage config 5001 with firstCompeleted 1; the lobby's
                // preload must carry this value to the client unchanged.
                alice.Stages[5001] = new List<StageInfoData> { new StageInfoData { configid = 5001, firstCompeleted = 1 } };
                game.EnterLobby();
                string screen = game.Screen;
                Assert.Contains("m_lbPlayerName \"Alice\"", screen);
                Assert.Contains("m_lbAPCurrent \"100\"", screen);
                Assert.Contains("m_lbGold \"120", screen);
                // The pattern matches any letter or digit, then an underscore, then a letter or
                // digit. An untranslated key such as HINT_NewFriendRequest would match, so passing
                // means the label holds real words.
                Assert.DoesNotMatch("[A-Za-z0-9]_[A-Za-z0-9]", TestGame.Label("m_btnGachaLock/ButtonLock/m_label"));   // a locked button says so in words
                // the stage records the lobby preloaded (getAllLevelInfo), the activity level (getActivityLevels)
                GameStageData stages = MonoSingleton<GameStageData>.ins;
                // levelsID and levelsInfo are parallel arrays, and the slot for config 5001 is
                // found by its index in levelsID. The wait ends once that slot has been filled by
                // the server's answer.
                Assert.True(game.RunUntil(() => stages.levelsInfo != null && stages.levelsInfo[System.Array.IndexOf(stages.levelsID, 5001)] != null));
                int i = System.Array.IndexOf(stages.levelsID, 5001);
                // The value 1 is the firstCompeleted seeded on the server above, read back from
                // the first stage of that record.
                Assert.Equal(1, stages.levelsInfo[i].stages[0].firstCompeleted);
                Assert.True(game.RunUntil(() => stages.ActivitylevelsInfo != null), "the activity level arrives (its answer may come last)");
                // the hint flag the server holds shows in the lobby tip once the stone maid wakes up
                Assert.True(game.RunUntil(() => MonoSingleton<GameHintManager>.ins.IsNew(E_HintType.NewFriendRequest)));
                // Page 0 decides which hint wins when several are new; on this page the friend
                // request outranks a new map.
                Singleton<MenuLobby>.ins.SetPage(0);  // the first page puts a friend's request before a new map
                game.Do("click m_stone Activate");
                Assert.True(game.RunUntil(() => TestGame.Label("LobbyTip/m_label") == L("HINT_NewFriendRequest")));
                // Resetting the hint on the client must also clear it on the server, which the
                // next two asserts check on both sides.
                MonoSingleton<GameHintManager>.ins.ResetFlag(E_HintType.NewFriendRequest);
                Assert.True(game.RunUntil(() => !MonoSingleton<GameHintManager>.ins.IsNew(E_HintType.NewFriendRequest)));
                // With only the friend-request bit set at the start, clearing it leaves exactly
                // 0u.
                Assert.Equal(0u, alice.NotifyFlag);
                // the buttons
                game.Do("click MenuLobby OnOpenCDKey");
                Assert.True(game.RunUntil(() => Singleton<MenuCDKey>.ins.IsShown));
                Singleton<MenuCDKey>.ins.Hide();
                // Entering the lobby already opens the bulletin for the login announcement, so it
                // is hidden first. Otherwise IsShown below would be true without the button doing
                // anything.
                Singleton<MenuBulletin>.ins.Hide();
                game.Do("click MenuLobby OnPublicInfo");
                Assert.True(game.RunUntil(() => Singleton<MenuBulletin>.ins.IsShown));
            }
        }

        [Fact]
        public void NewQuestHintOfASeededFriendOpensTheTutorialMenuWithHerCaptain()
        {
            using (TestGame game = new TestGame())
            {
                // Enters as a seeded friend account rather than alice, so the hint and tutorial
                // state come from that account's data.
                game.EnterLobby("fr_lea");   // before the first tutorial (tutorialIndex 0), her one maid her captain
                // Page 1 is the page on which the new-quest hint is the one picked for the tip.
                Singleton<MenuLobby>.ins.SetPage(1);
                game.Do("click m_stone Activate");
                // The expected tip is compared as a literal string, not through L, so this test
                // depends on the loaded language table.
                Assert.True(game.RunUntil(() => TestGame.Label("LobbyTip/m_label") == "有新的任务！"));
                // Five frames give the tutorial menu time to open and fill its section label.
                game.Do("click LobbyTip OnHint", "frames 5");
                Assert.Equal("EP5. 召唤", game.LabelText("m_lbSectionName"));
                UITexture leader = Singleton<MenuTutorial>.ins.m_menuCtrl.m_texLeader;   // her captain's portrait
                // The captain's portrait must use the sprite of the local player's first maid,
                // which is her only one.
                Assert.Equal(Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList[0].SpriteName, leader.GetComponent<UIMaidIcon512>().m_textureName);
            }
        }

        [Fact]
        public void BackKeyAsksBeforeQuittingNoCancelsYesQuits()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby();
                game.Do("key Escape", "frames 3");
                Assert.Equal(L("LOBBY_SureQuitGame"), game.MessageBoxText);
                // Cancel must close the box (text becomes null) without requesting a quit; the
                // second Escape then checks that OK does quit.
                game.Do("click MenuMessageBox OnCancel", "frames 3");
                Assert.False(UnityEngine.Engine.QuitRequested);
                Assert.Null(game.MessageBoxText);
                game.Do("key Escape", "frames 3", "click MenuMessageBox OnOK");
                Assert.True(UnityEngine.Engine.QuitRequested);
            }
        }

        static SimpleJson.JsonObject Broadcast(int start, int duration, int priority, string content)
        {
            // Builds one server broadcast entry; interval and repeat are fixed at 1, so only
            // start, duration, priority and content vary between the cases.
            return new SimpleJson.JsonObject { { "starttime", start }, { "duration", duration }, { "priority", priority }, { "interval", 1 }, { "repeat", 1 }, { "content", content } };
        }

        [Fact]
        public void NewsTickerShowsTheBroadcastsOfNowAndAsksAgainEvery300Seconds()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.World world = game.Server.World;
                // Clearing the world's default broadcasts leaves only the three cases below in
                // play.
                world.Broadcasts.Clear();
                // Started 100 seconds ago and lasted 50, so it ended 50 seconds ago and must not
                // show despite its priority 9.
                world.Broadcasts.Add(Broadcast(world.Now - 100, 50, 9, "Over already"));
                // Started 100 seconds ago with 3600 seconds to run, so it is live for about
                // another 3500. It is the only live one, so it shows although its priority is just
                // 1.
                world.Broadcasts.Add(Broadcast(world.Now - 100, 3600, 1, "Double gold this week"));
                // Starts an hour from now, so it is not yet due even with priority 9.
                world.Broadcasts.Add(Broadcast(world.Now + 3600, 3600, 9, "Not yet"));
                game.EnterLobby();
                Assert.True(game.RunUntil(() => TestGame.Label("MenuBusyText/m_lab") == "Double gold this week"));
                // Added after the lobby's first request, so the client can only learn of it by
                // asking again. It started a second ago and its priority 5 beats the running one's
                // 1.
                world.Broadcasts.Add(Broadcast(world.Now - 1, 3600, 5, "New maid arrived"));
                try
                {
                    // Scales game time up so the ticker's periodic re-ask happens within the
                    // bounded wait of 200. Time.timeScale is static, so the finally block puts it
                    // back to 1 for later tests.
                    UnityEngine.Time.timeScale = 2000f;
                    Assert.True(game.RunUntil(() => TestGame.Label("MenuBusyText/m_lab") == "New maid arrived", 200));
                }
                finally { UnityEngine.Time.timeScale = 1f; }
            }
        }

        [Fact]
        public void ItemsRestoreAPAndSweepPointsOnTheServer()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                alice.Info.profile.AP = 20;
                // Stamping the use times with the server's Now keeps natural regeneration out of
                // the numbers, so AP stays at 20 and sweep points stay at 1 until an item is used.
                alice.Info.profile.useAPTime = game.Server.World.Now;
                alice.Info.profile.sweepPoint = 1;
                alice.Info.profile.lastSweepTime = game.Server.World.Now;
                // Item 115 is the big AP potion used below; two are given, so one must remain
                // afterwards.
                game.Server.World.AddItem(alice, 115, 2);
                // Item 110 is the sweep ticket; with three given, the count left shows how many
                // were used.
                game.Server.World.AddItem(alice, 110, 3);
                game.EnterLobby();
                Assert.Contains("m_lbAPCurrent \"20\"", game.Screen);
                // AP (CN: the AP items' menu), the big potion
                game.Do("click MenuLobby OnAP", "frames 3", "click MenuAPItems OnRight");
                Assert.True(game.RunUntil(() => game.MessageBoxText == L("LOBBY_APRestored")));
                // Using one big potion takes AP from 20 to 100 on the server, and the potion count
                // from 2 to 1.
                Assert.Equal(100, alice.Info.profile.AP);
                Assert.Equal(1, alice.Info.GetItemCount(115));
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbAPCurrent \"100\"")));
                game.Do("click MenuMessageBox OnOK", "frames 3");
                // sweep points as the world map opens MenuSP: as many tickets as fill them (5 each)
                Singleton<MenuSP>.ins.Show(null);
                // Opened directly, as the world map opens it, with a null argument; OnUseMany uses
                // as many tickets as the points need.
                game.Do("frames 3", "click MenuSP OnUseMany");
                Assert.True(game.RunUntil(() => Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(110) == 1));
                // Starting from 1 point, two tickets are used (3 down to 1), and the points end at
                // 10 on both the server and the client.
                Assert.Equal(10, alice.Info.profile.sweepPoint);
                Assert.Equal(10, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint);
            }
        }

        [Fact]
        public void WithoutTheItemTheStoreIsOfferedAndTheServerRefusesWhatIsGone()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                alice.Info.profile.AP = 20;
                alice.Info.profile.useAPTime = game.Server.World.Now;
                alice.Info.profile.BP = 2;
                alice.Info.profile.useBPTime = game.Server.World.Now;
                // Only the big AP potion is owned; the BP item 109 and the small AP potion 116 are
                // both missing.
                game.Server.World.AddItem(alice, 115, 1);
                game.EnterLobby();
                // BP: no potion, the store is offered
                game.Do("click MenuLobby OnBP", "frames 3", "click MenuAPBP OnUse", "frames 3");
                // With no item 109 the menu offers to buy it, so the message is built from the
                // buy-offer text and the item's name.
                Assert.Equal(string.Format(L("LOBBY_ItemNotEnoughAndBuy"), L("ITEM_109")), game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK");
                Assert.True(game.RunUntil(() => Singleton<MenuStore>.ins.IsShown));
                // the store's buy history comes as an onPlayerChange: it must arrive before the next request waits for one
                game.DoAndWait("frames 1");
                Singleton<MenuStore>.ins.Hide();
                game.Do("click MenuAPBP OnClose", "frames 3");
                // AP: the small potion is not sold, so only its lack is told
                game.Do("click MenuLobby OnAP", "frames 3", "click MenuAPItems OnLeft", "frames 3");
                // The small potion gets only the plain not-enough message, without the buy offer.
                Assert.Equal(string.Format(L("LOBBY_ItemNotEnough"), L("ITEM_116")), game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK", "frames 3");
                // the big potion was used up elsewhere: the server refuses, nothing changes
                alice.Info.itemList.Clear();
                game.Do("click MenuAPItems OnRight");
                Assert.True(game.RunUntil(() => game.MessageBoxText == L("ERR_5001")));
                // The refusal leaves the server's AP at the seeded 20.
                Assert.Equal(20, alice.Info.profile.AP);
            }
        }

        [Fact]
        public void ProfileEditsSpellsAndSignatureFilteredAndKeepsThemOnTheServerOnClose()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                // Spells are stored as one tab-separated string: here "Tea time" followed by two
                // empty spells.
                alice.DetailsTsukkomi = "Tea time\t\t";
                alice.DetailsSignature = "Hello";
                game.EnterLobby();
                game.Do("click MenuLobby OnPlayerInfo");
                Assert.True(game.RunUntil(() => Singleton<MenuPlayerInfo>.ins.IsShown));
                Assert.Equal("Hello", TestGame.Label("MenuPlayerInfo/m_lbSignature"));
                // The friend-count label must begin with the server's friend count followed by a
                // slash.
                Assert.StartsWith(alice.Friends.Count + "/", TestGame.Label("MenuPlayerInfo/m_lbFriendCount"));
                game.Do("click MenuPlayerInfo OnSpell", "frames 2");
                Assert.Equal("Tea time", TestGame.Label("MenuSpell/m_lbSpells[0]"));
                // a banned word is starred; an empty spell falls back to the default one
                game.Do("click MenuSpell OnSpell1", "frames 2", "type m_input Go maids, shit", "click MenuInputBox OnSubmit", "frames 2");
                Assert.Equal("Go maids, ***", TestGame.Label("MenuSpell/m_lbSpells[1]"));
                // Submitting only whitespace empties slot 0, and the menu then shows the default
                // spell text in its place.
                game.Do("click MenuSpell OnSpell0", "frames 2", "type m_input  ", "click MenuInputBox OnSubmit", "frames 2");
                Assert.Equal(L("PINFO_DefaultSpell0"), TestGame.Label("MenuSpell/m_lbSpells[0]"));
                game.Do("click MenuSpell OnBack", "frames 2", "click MenuPlayerInfo OnSignature", "frames 2",
                        "type m_input Tea at five", "click MenuInputBox OnSubmit", "frames 2", "click MenuPlayerInfo OnBack");
                // The profile is saved to the server only when the menu is closed with OnBack, so
                // the wait is on the server's record.
                Assert.True(game.RunUntil(() => alice.DetailsSignature == "Tea at five"));
                // Slot 0 is stored empty even though the default text is displayed. This gives an
                // empty first field, the filtered slot 1 and the empty slot 2, joined by tabs.
                Assert.Equal("\tGo maids, ***\t", alice.DetailsTsukkomi);
            }
        }

        [Fact]
        public void SettingsSetTheVolumesAndKeepThemAndTheJoystickHandInPlayerPrefs()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby();
                game.Do("click MenuLobby OnPlayerInfo");
                Assert.True(game.RunUntil(() => Singleton<MenuPlayerInfo>.ins.IsShown));
                // Toggles music, voice and left hand once each and leaves sound alone. The asserts
                // then expect "False" for those three keys and "True" for SoundCheck.
                game.Do("click MenuPlayerInfo OnSetting", "frames 2", "click MusicCheck PickCheck", "click VoiceCheck PickCheck",
                        "click LeftHandCheck PickCheck", "click MenuSetting OnExit", "frames 2");
                Assert.False(Singleton<MenuSetting>.ins.IsShown);
                // Turning music off must also silence the AudioManager's audio source right away,
                // not only store the preference.
                Assert.Equal(0f, MonoSingleton<AudioManager>.ins.GetComponent<UnityEngine.AudioSource>().volume);
                Assert.Equal("False", UnityEngine.PlayerPrefs.GetString("MusicCheck"));
                Assert.Equal("True", UnityEngine.PlayerPrefs.GetString("SoundCheck"));
                Assert.Equal("False", UnityEngine.PlayerPrefs.GetString("VoiceCheck"));
                Assert.Equal("False", UnityEngine.PlayerPrefs.GetString("LeftHand"));
                // the joystick hand, as the world map asks for it before the learning stage
                bool chosen = false;
                // The callback stands in for the world map's continuation; it must run and the box
                // must close once a hand is picked.
                Singleton<MenuVrJoyBox>.ins.Show(() => chosen = true);
                game.Do("frames 2", "click MenuVrJoyBox OnLeft");
                Assert.True(game.RunUntil(() => chosen && !Singleton<MenuVrJoyBox>.ins.IsShown));
                // OnLeft writes its choice to the same LeftHand key the settings menu wrote just
                // before.
                Assert.Equal("true", UnityEngine.PlayerPrefs.GetString("LeftHand"));
            }
        }

        [Fact]
        public void GiftCodeGivesItsRewardsOnceAndTheCodesMistakesGetTheirMessages()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                game.EnterLobby();
                // Confirming with an empty field shows its message after two frames, with no wait
                // on a server answer.
                game.Do("click MenuLobby OnOpenCDKey", "frames 2", "click MenuCDKey BtnSure", "frames 2");
                Assert.Equal(L("FRND_InputIsEmpty"), game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK", "type m_iptCDKey NOSUCHCODE", "click MenuCDKey BtnSure");
                // An unknown code gets the server's ERR_5002 message.
                Assert.True(game.RunUntil(() => game.MessageBoxText == L("ERR_5002")));
                game.Do("click MenuMessageBox OnOK", "type m_iptCDKey MAIDS2026", "click MenuCDKey BtnSure");
                Assert.True(game.RunUntil(() => game.MessageBoxText == L("FRND_GiftCodeSuccess")));
                // A valid code's rewards land on the server (money 6000, two item 110) and reach
                // the client's item list too.
                Assert.Equal(6000, alice.Info.profile.money);
                Assert.Equal(2, alice.Info.GetItemCount(110));
                Assert.Equal(2, Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(110));
                // Gold shown goes from the 120 the lobby starts with to 130.
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbGold \"130")));
                game.Do("click MenuMessageBox OnOK", "click MenuCDKey BtnSure");
                // Redeeming the same code a second time gets ERR_5003 and leaves gold at 130, so
                // the rewards are given only once.
                Assert.True(game.RunUntil(() => game.MessageBoxText == L("ERR_5003")));
                Assert.Equal(130, alice.Info.profile.gold);
            }
        }

        [Fact]
        public void BulletinRewardIsGivenOnceAndShownByTheRewardMenu()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                game.EnterLobby();
                // the login's announcement: the bulletins of bulletins.bytes, the gift one first
                Assert.True(game.RunUntil(() => Singleton<MenuBulletin>.ins.IsShown));
                Assert.Equal("A gift for every maid master", TestGame.Label("MenuBulletin/m_content/m_lbTitle"));
                Assert.NotNull(Host.Player.FindActive("MenuBulletin/m_btnRewardObj"));
                game.Do("click MenuBulletin OnReward");
                // The reward menu lists 50 and 2. The server shows gold from 120 to 170 and two of
                // item 108.
                Assert.True(game.RunUntil(() => Singleton<MenuReward>.ins.IsShown && game.Screen.Contains("m_lbCount \"x50\"")));
                Assert.Contains("m_lbCount \"x2\"", game.Screen);
                Assert.Equal(170, alice.Info.profile.gold);
                Assert.Equal(2, alice.Info.GetItemCount(108));
                // Once the reward is taken, the button is gone from the open bulletin.
                Assert.Null(Host.Player.FindActive("MenuBulletin/m_btnRewardObj"));
                // opened again from the lobby: the server says it was taken, so no reward button
                Singleton<MenuReward>.ins.Hide();
                game.Do("click MenuBulletin OnClose", "frames 2", "click MenuLobby OnPublicInfo");
                Assert.True(game.RunUntil(() => Singleton<MenuBulletin>.ins.IsShown));
                game.Do("frames 2");
                // After reopening, the bulletin with id 5001 is in the read list the server sent,
                // so the reward button stays hidden.
                Assert.Contains(5001, Singleton<MenuBulletin>.ins.m_readBulletinList);
                Assert.Null(Host.Player.FindActive("MenuBulletin/m_btnRewardObj"));
            }
        }

        [Fact]
        public void BulletinEditorLoadsOrdersAddsEditsDeletesAndSavesTheBulletins()
        {
            // the tool's data folder beside its own, as the build ships it (the bundle server's bulletins), and the
            // built-in configure its reward list reads: the tool starts as a new run of the program, no tables loaded
            string res = System.IO.Path.Combine(UnityEngine.Application.dataPath, "..", "WWWLoad", "BulletinRes");
            // The editor's save overwrites this shipped file, so its bytes are kept and written
            // back in the finally block.
            byte[] shipped = System.IO.File.ReadAllBytes(System.IO.Path.Combine(res, "bulletins.bytes"));
            // Clears StaticConfigure's private static instance through reflection, so the tool
            // loads its tables from scratch like a fresh run.
            typeof(StaticConfigure).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            UnityEngine.Engine.Reset();
            // Turns off frame pacing for this run.
            UnityEngine.Engine.Paced = false;
            try
            {
                Host.Player tool = new Host.Player("CKBulletinEditor");
                tool.Start();
                System.Action<string[]> run = cmds => { foreach (string c in cmds) tool.Execute(c); };
                run(new[] { "load MenuPrefabs/MenuBulletin", "click load", "frames 2" });
                CKBulletinEditor editor = (CKBulletinEditor)UnityEngine.Object.FindObjectOfType(typeof(CKBulletinEditor));
                // The shipped file lists the gift bulletin (id 5001) before the bulletin with id
                // 1.
                Assert.Equal(new[] { 5001, 1 }, editor.m_bulletinList.ConvertAll(b => b.id));
                // Moves the selected bulletin down, adds a new one, and edits its title to "Spring
                // festival".
                run(new[] { "click downward", "click add", "click edit", "type gui", "type gui Spring festival", "frames 2" });
                // The edit form must show the reward field, which reads its choices from the
                // freshly loaded configure.
                Assert.Contains("label: Reward", UnityEngine.GUI.LastFrame);
                run(new[] { "click Save", "click save" });
                // After the move and the add, the new bulletin comes first, followed by the two
                // shipped ones in swapped order.
                Assert.Equal(new[] { "Spring festival", "Welcome", "Gift" }, editor.m_bulletinList.ConvertAll(b => b.title));
                List<CKBulletin> saved = SerializerExtension.LoadProtoBuff<List<CKBulletin>>(System.IO.Path.Combine(res, "bulletins.bytes"));
                Assert.Equal(new[] { "Spring festival", "Welcome", "Gift" }, saved.ConvertAll(b => b.title));
                // Saving writes billboard.csv beside the bytes file, and it holds the gift
                // bulletin's id pair.
                Assert.Contains("5001,5001", System.IO.File.ReadAllText(System.IO.Path.Combine(res, "billboard.csv")));
                run(new[] { "click delete", "click upward", "click save" });
                saved = SerializerExtension.LoadProtoBuff<List<CKBulletin>>(System.IO.Path.Combine(res, "bulletins.bytes"));
                // After the delete and the move up, the saved ids read 1 then 5001.
                Assert.Equal(new[] { 1, 5001 }, saved.ConvertAll(b => b.id));
            }
            finally
            {
                UnityEngine.Engine.Reset();
                // The editor leaves InEditor set statically, so it is turned off for the tests
                // that follow.
                typeof(CKBulletinEditor).GetProperty("InEditor").SetValue(null, false);
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(res, "bulletins.bytes"), shipped);
            }
        }

        [Fact]
        public void SharedDialogsOpenAsTheirCallersOpenThem()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby();
                // the message box (the lobby's help), the connecting veil over a request (the profile's)
                game.Do("click MenuLobby OnHelp", "frames 2");
                // The lobby's help button opens the shared message box with the not-implemented
                // text.
                Assert.Equal(L("ERR_NotImplemented"), game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK", "click MenuLobby OnPlayerInfo");
                // Checked at once, before any frame runs: the connecting veil covers the profile
                // request while it is pending.
                Assert.True(Singleton<MenuConnecting>.ins.IsShown);
                // The veil must be gone once the profile menu has opened.
                Assert.True(game.RunUntil(() => Singleton<MenuPlayerInfo>.ins.IsShown && !Singleton<MenuConnecting>.ins.IsShown));
                // the input box (the profile's signature)
                game.Do("click MenuPlayerInfo OnSignature", "frames 2");
                Assert.True(Singleton<MenuInputBox>.ins.IsShown);
                // A click on the input box's background closes it without submitting.
                game.Do("click MenuInputBox OnBG", "frames 2");
                Assert.False(Singleton<MenuInputBox>.ins.IsShown);
                // the rule page (the dedication menu's), the black screen and the LOMO fade (a story's), the progress
                // animation (the splash's), the popup wheel (a list's sort), the level up (a battle result's)
                Singleton<MenuDynamicMessage>.ins.Show("DynUI_DedicationRule");
                Assert.True(Singleton<MenuDynamicMessage>.ins.IsShown);
                // Each flag is set by its dialog's completion callback, so the wait below proves
                // that all three callbacks ran.
                bool black = false, lomo = false, progress = false, levelUp = false;
                Singleton<MenuBlackScreen>.ins.FadeIn(UnityEngine.Color.black, () => black = true);
                Singleton<MenuLOMO>.ins.FadeIn(UnityEngine.Color.black, 0.4f, () => lomo = true);
                Singleton<MenuProgressAnim>.ins.Play(99, () => progress = true);
                Assert.True(game.RunUntil(() => black && lomo && progress));
                Singleton<MenuBlackScreen>.ins.Hide();
                string sort = null;
                // Three options with the middle one preselected; the callback receives the chosen
                // key.
                Singleton<MenuPopupWheel>.ins.Show(new[] { "MAID_SortByLv", "MAID_SortByCP", "MAID_SortByRarity" }, "MAID_SortByCP", x => sort = x);
                game.Do("frames 2");
                // The wheel's grid has one child per option, so three.
                Assert.Equal(3, Host.Player.FindActive("MenuPopupWheel/m_grid").transform.childCount);
                // Selection index 2 is zero-based, so it picks the third option.
                Host.Player.FindActive("MenuPopupWheel").SendMessage("OnSelectionOK", 2);
                Assert.Equal("MAID_SortByRarity", sort);
                Singleton<MenuPlayerLevelUpAnim>.ins.Show(12, 13, () => levelUp = true);
                game.Do("frames 2");
                Assert.Contains("Lv 12 -> Lv 13", TestGame.Label("MenuPlayerLevelUpAnim/m_label1"));
                // Two hundred frames let the level-up animation finish before the click, which
                // must then close it and run the callback.
                game.Do("frames 200", "click MenuPlayerLevelUpAnim OnClicked");
                Assert.True(game.RunUntil(() => levelUp && !Singleton<MenuPlayerLevelUpAnim>.ins.IsShown));
            }
        }

        [Fact]
        public void DebugConsoleOpensOnTheHiddenTapsAndItsCommandsChangeThePlayerOnTheServer()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                game.EnterLobby();
                // The cheat button is absent until the hidden sequence has been tapped.
                Assert.DoesNotContain("[gui] button: Cheat", game.Screen);
                // the hidden sequence: right, left, ... on the upper row, then on the lower one; a stray tap starts over
                UnityEngine.Vector2 r0 = new UnityEngine.Vector2(430, 270), r1 = new UnityEngine.Vector2(330, 270);
                UnityEngine.Vector2 r2 = new UnityEngine.Vector2(430, 138), r3 = new UnityEngine.Vector2(330, 138);
                // A tap at (0, 0) falls outside the sequence, so the progress index resets to 0.
                game.TapMenuRoot(r0, r1, r0, new UnityEngine.Vector2(0, 0));
                Assert.Equal(0, MonoSingleton<MenuManager>.ins.m_rectIdx);
                // The full sequence is nine upper taps and then the same pattern on the lower row,
                // eighteen taps in all, which turns SHOW_CHEAT on.
                game.TapMenuRoot(r0, r1, r0, r1, r1, r0, r1, r1, r1, r2, r3, r2, r3, r3, r2, r3, r3, r3);
                Assert.True(Singleton<GameDefine>.ins.SHOW_CHEAT);
                game.Do("frames 1");
                Assert.Contains("[gui] button: Cheat", game.Screen);
                game.Do("gui Cheat", "type gui addgold 50", "click Enter");
                // addgold 50 raises gold from 120 to 170 on the server, and the lobby shows it.
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbGold \"170")));
                Assert.Equal(170, alice.Info.profile.gold);
                // One frame between commands lets the cheat window reopen before the next command.
                game.Do("gui Cheat", "type gui additem 109 3", "click Enter", "frames 1", "gui Cheat", "type gui setlevel 14", "click Enter");
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbPlayerLevel \"14\"")));
                Assert.Equal(3, Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(109));
                // the frame rate shows when asked for
                game.Do("gui Cheat", "type gui fps", "click Enter", "frames 2");
                Assert.True(Singleton<GameDefine>.ins.SHOW_FPS);
                Assert.Contains("[gui] label: FPS", game.Screen);
            }
        }

        [Fact]
        public void LoginMessagesQueuedAfterTheAnnouncementShowWhenItCloses()
        {
            using (TestGame game = new TestGame())
            {
                // friendship points gained while away: the login queues their message after the announcement
                game.Server.On("area.friendHandler.getFPEX", (s, msg) =>
                {
                    s.Push("onGetFPEX", new SimpleJson.JsonObject { { "fpEX", 30 } });
                    return null;
                });
                game.EnterLobby();
                Assert.True(game.RunUntil(() => Singleton<MenuBulletin>.ins.IsShown));
                // While the announcement is open, the friendship-point message is held back rather
                // than shown over it.
                Assert.Null(game.MessageBoxText);
                game.Do("click MenuBulletin OnClose", "frames 2");
                // Closing the announcement brings up the queued message, formatted with the 30
                // points.
                Assert.Equal(string.Format(L("MSG_FP"), 30), game.MessageBoxText);
            }
        }
    }
}
