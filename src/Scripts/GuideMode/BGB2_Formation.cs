/*
 * Guides the player through a scripted formation lesson and a tutorial battle, then pays the
 * common reward. The coroutine plays story dialogue and shows two granted maids. It then steps
 * through the formation, maid selection, combo and player-info screens, runs a battle built from a
 * bundled battle log, plays more story, shows a third maid and the common reward, and ends the
 * tutorial. Each guided step shows a TutorialCommand through MenuCommonTutorial; its callback
 * performs the menu action and unloads the overlay, and polling IsShown moves the flow on.
 * OnSetGuideFlag writes the two granted maids into the formation and sends it to the server.
 */
using SimpleJson;
using System.Collections;
using UnityEngine;

public class BGB2_Formation : TutorialBeforeMission
{
    //************************************************
    //step6_4　ミッション前の編成〜メイドマップ
    //************************************************
    protected override IEnumerator GuideProcess()
    {
        MonoSingleton<AudioManager>.ins.StopBGM();
        var tutorial = MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
        
        // Shared by every dialogue wait and by the battle wait further down. Each use sets it to
        // true first and hands a callback that clears it, so the following loop yields one frame
        // at a time until that callback has run.
        bool waiting = true;
        TutorialCommand tuCommand = null;

        // The sort key is written before the maid selection steps, which pick maids by list
        // position with ClickMaidByIndex 1, 2 and 3.
        PlayerPrefs.SetString("MAID_SORT", "MAID_SortByGotcha");

        //ストーリー再生
        waiting = true;
        PlotDialogueBeginnerGuide.Instance.Show(15, delegate ()
        {
            waiting = false;
        }, false, true);
        while (waiting)
            yield return null;

        MonoSingleton<AudioManager>.ins.PlayBGM("BGM_StoryGentle");

        int[] maidIDs = new int[] { 1004, 2028 };
        // The grant screen and its animation get the same ids, but only MenuGetMaid's IsShown is
        // polled, so the flow resumes as soon as that screen closes.
        Singleton<MenuGetMaid>.ins.Show(maidIDs);
        Singleton<MenuGetMaidAnim>.ins.Show(maidIDs);
        while (Singleton<MenuGetMaid>.ins.IsShown)
            yield return null;

        //編成画面
        Singleton<MenuLobby>.ins.Show();
        Singleton<MenuLobby>.ins.SetPage(1);
        Singleton<MenuLobby>.ins.m_menuCtrl.ButtonLocks[2].PlayUnlock(0.3f);
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_0");
        // Every guided step follows this shape: Find fetches the command by key, Show displays it
        // with a completion callback that ends in Unload, and the loop below yields until the
        // overlay no longer reports IsShown.
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 1.6f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        Singleton<MenuMaidFormation>.ins.ShowTutorial();
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_1");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // SendMessageOptions.DontRequireReceiver makes Unity skip the call quietly when no
            // component on the controller handles SelectFrontMaids, instead of logging an error.
            Singleton<MenuMaidFormation>.ins.m_menuCtrl.SendMessage("SelectFrontMaids", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0.3f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_1_1");
        // Passing Unload as a method group works like a callback that only unloads, so this step
        // changes no menu.
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, Singleton<MenuCommonTutorial>.ins.Unload, 1.2f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_1_2");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, Singleton<MenuCommonTutorial>.ins.Unload);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        //メイド選択
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_2_1");
        // The steps ep7_2_1, ep7_2_2 and ep7_2_3 click the maids at indexes 1, 2 and 3 in turn,
        // and ep7_3 then confirms the choice with OnOK on the selection menu.
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("ClickMaidByIndex", 1, SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_2_2");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("ClickMaidByIndex", 2, SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_2_3");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("ClickMaidByIndex", 3, SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_3");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("OnOK", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        //連携登録
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_4");
        // Registering a combo takes four steps in this order: OnCombo on the formation controller,
        // SelectComboMaids, ClickFirstCombo on the combo selection menu, and OnOK there.
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuMaidFormation>.ins.m_menuCtrl.SendMessage("OnCombo", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 1.2f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_5");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuMaidFormation>.ins.m_menuCtrl.SendMessage("SelectComboMaids", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_6");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuComboSelection>.ins.m_menuCtrl.SendMessage("ClickFirstCombo", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 1.2f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_7");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuComboSelection>.ins.m_menuCtrl.SendMessage("OnOK", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        //編成画面終了
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_12");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // OnBack closes the formation screen; the lobby is then shown again, on page 0 this
            // time, for the player status steps.
            Singleton<MenuMaidFormation>.ins.m_menuCtrl.SendMessage("OnBack", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 1.2f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        //プレイヤーステータス
        Singleton<MenuLobby>.ins.Show();
        Singleton<MenuLobby>.ins.SetPage(0);
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_13");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuLobby>.ins.m_menuCtrl.SendMessage("OnPlayerInfo", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0.3f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        // Waits for MenuPlayerInfo to report IsShown after OnPlayerInfo was sent, before its
        // controller's m_btnLock is used below.
        while (!Singleton<MenuPlayerInfo>.ins.IsShown)
            yield return null;

        Singleton<MenuPlayerInfo>.ins.m_menuCtrl.m_btnLock.PlayUnlock(0.2f);

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_14");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuPlayerInfo>.ins.m_menuCtrl.SendMessage("OnSpell", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 1.3f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_15");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        });
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;
        // The step callbacks above only unload the tutorial overlay, so the spell menu and then
        // the player info menu are unloaded here.
        Singleton<MenuSpell>.ins.Unload();
        Singleton<MenuPlayerInfo>.ins.Unload();

        //ベトルやり
        TextAsset ta = Resources.Load("Battle/battle_1") as TextAsset;
        // The resource must exist as a TextAsset; otherwise the as-cast yields null and reading
        // ta.bytes throws.
        var battleLog = SerializerExtension.FromProtoBuff<BattleLog>(ta.bytes);

        // Team 1 from the stored log is replaced: the local player's front Explore units, a fixed
        // active combo list of 1010 and no combo maid. Player level and experience are copied from
        // the profile.
        battleLog.m_init.m_team1Init = new BattleInitTeam();
        battleLog.m_init.m_team1Init.SetFighters(Singleton<PlayerInfoManager>.ins.LocalPlayer.GetFrontBattleUnits(E_FormationCategory.Explore));
        battleLog.m_init.m_team1Init.m_activeCombo = new int[] { 1010 };
        battleLog.m_init.m_team1Init.m_comboMaid = null;
        battleLog.m_init.m_playerLv = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv;
        battleLog.m_init.m_playerExp = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.exp;

        // JFBattle is initialised from the edited init block and then given battleLog. All of this
        // happens before StartTutorialBattle receives the same log object.
        JFBattle battle = new JFBattle();
        battle.Init(battleLog.m_init);
        battle.DoBattle(battleLog);

        waiting = true;
        // The finish callback ignores its argument and only clears waiting, which was set to true
        // just before so the wait at the end of this section holds.
        BattleProxy.StartTutorialBattle(battleLog, false, x =>
        {
            waiting = false;
        });
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep5_1");
        // Completing ep5_1 sends OnBattle to the battle preparation menu. The coroutine waits for
        // MenuBattle to appear and calls ResetTimeScale(true), and only after that waits for the
        // battle callback.
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuBattlePrepare>.ins.m_menuCtrl.SendMessage("OnBattle", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 1.5f);

        while (!Singleton<MenuBattle>.ins.IsShown)
            yield return null;

        Singleton<MenuBattle>.ins.ResetTimeScale(true);

        while (waiting)
            yield return null;

        //ストーリー再生その２
        waiting = true;
        PlotDialogueBeginnerGuide.Instance.Show(16, delegate ()
        {
            waiting = false;
        }, false, true);
        while (waiting)
            yield return null;

        // A single third maid is granted after dialogue 16, using the same grant screen and wait
        // as the first two.
        int maidID = 3016;
        Singleton<MenuGetMaid>.ins.Show(new int[] { maidID });
        Singleton<MenuGetMaidAnim>.ins.Show(new int[] { maidID });
        while (Singleton<MenuGetMaid>.ins.IsShown)
            yield return null;

        //ストーリー再生その３
        waiting = true;
        PlotDialogueBeginnerGuide.Instance.Show(20, delegate ()
        {
            waiting = false;
        }, false, true);
        while (waiting)
            yield return null;

        MonoSingleton<AudioManager>.ins.StopBGM();
        // The BGM is stopped while the common reward result is shown; the lobby BGM starts only
        // after that screen closes.
        Singleton<MenuMissionResult>.ins.Show(BeginnerGuideManager.CommonReward, null);
        while (Singleton<MenuMissionResult>.ins.IsShown)
            yield return null;

        MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");
        // OnTutorialEnd runs before the completion action is logged with the value 8.
        OnTutorialEnd();
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 8);
	}

	/// <summary>
	/// Replays only the story of this step: dialogues 15 and 16 back to back, then the lobby BGM
	/// and OnTutorialEnd. No guided screens, battle, maid grants or rewards are shown.
	/// </summary>
	protected override IEnumerator RecallProcess()
    {
        MonoSingleton<AudioManager>.ins.StopBGM();
        bool waiting = true;

        //ストーリー再生
        waiting = true;
        PlotDialogueBeginnerGuide.Instance.Show(15, delegate ()
        {
            waiting = false;
        }, false, true);
        while (waiting)
            yield return null;

        //ストーリー再生その２
        waiting = true;
        PlotDialogueBeginnerGuide.Instance.Show(16, delegate ()
        {
            waiting = false;
        }, false, true);
        while (waiting)
            yield return null;

        MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");
        OnTutorialEnd();
    }

    protected override void OnSetGuideFlag(JsonObject data)
    {
        // When StandardErrorHandler reports an error in the response, the formation is left as it
        // is and no request is sent.
        if (data.StandardErrorHandler()) return;

        //今持ってるメイド情報を編成に入れておく
        var playerInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        // Looks up the two granted maids by config id; Find yields null for a maid the player does
        // not own, and both must be found before anything changes.
        MaidInfo[] maids = new MaidInfo[]{
            playerInfo.maidList.Find(x => x.configid == 1004),
            playerInfo.maidList.Find(x => x.configid == 2028)};
        if (maids[0] != null && maids[1] != null)
        {
            // Slots 4 to 11 are rewritten, and the formation array needs at least 12 entries.
            // Example: i = 4 gives maids[0].id, i = 5 gives maids[1].id, and i = 6 through 11 fail
            // the length test (2) and become 0. Slots 0 to 3 keep their values.
            for (int i = 4; i < 12; ++i)
            {
                if (i - 4 < maids.Length)
                {
                    playerInfo.profile.formation[i] = maids[i - 4].id;
                }
                else
                {
                    playerInfo.profile.formation[i] = 0;
                }
            }
            // Formation, item formation and captain are sent together to adjustBattleInfo, and
            // OnUpdateFormation is the signal passed for the reply.
            var aArg = new JsonObject();
            aArg.Add("battleformation", playerInfo.profile.formation);
            aArg.Add("itemformation", playerInfo.profile.itemformation);
            aArg.Add("captain", playerInfo.profile.captain);
            MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.adjustBattleInfo", aArg, E_SignalType.OnUpdateFormation);
        }
    }
}
