/*
 * Guides the player through a gacha lesson: story dialogue 9, an unlock in the lobby, opening and
 * closing the gacha menu, and the grant of maid 3005. It then plays dialogue 11 and shows the
 * common reward before ending the tutorial. RecallProcess replays only the two dialogues.
 * OnSetGuideFlag puts the granted maid into the first empty front slot and sends the formation to
 * the server.
 */
using SimpleJson;
using System.Collections;
using UnityEngine;

public class BGB2_Gacha : TutorialBeforeMission
{
    //************************************************
    //step6_3　ミッション前のガチャ〜ゴーレム呼び出し
    //************************************************
    protected override IEnumerator GuideProcess()
    {
        //BGMを消す
        MonoSingleton<AudioManager>.ins.StopBGM();
        var tutorial = MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
        bool waiting = true;
        TutorialCommand tuCommand = null;

        waiting = true;
        PlotDialogueBeginnerGuide.Instance.Show(9, delegate ()
        {
            waiting = false;
        }, false, true);
        while (waiting)
            yield return null;

        MonoSingleton<AudioManager>.ins.PlayBGM("BGM_StoryGentle");

        Singleton<MenuLobby>.ins.Show();
        Singleton<MenuLobby>.ins.SetPage(1);
        Singleton<MenuLobby>.ins.m_menuCtrl.ButtonLocks[0].PlayUnlock(0.7f);

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_20_1");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // The gacha ticket is raised by one only while MenuGacha is open; the ep7_21 callback
            // lowers it again, so the profile count ends where it started.
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket++;
            Singleton<MenuGacha>.ins.Show();
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 2f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_21");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuGacha>.ins.Unload();
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket--;
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        // After the gacha overlay closes, OnSubBack goes to the lobby controller before the maid
        // grant screen is shown.
        Singleton<MenuLobby>.ins.m_menuCtrl.SendMessage("OnSubBack", SendMessageOptions.DontRequireReceiver);

        int maidID = 3005;
        // The granted maid is shown with the gacha animation, and only MenuGetMaid's IsShown is
        // polled before the story continues.
        Singleton<MenuGetMaid>.ins.Show(new int[] { maidID });
        Singleton<MenuGachaAnim>.ins.Show(new int[] { maidID });
        while (Singleton<MenuGetMaid>.ins.IsShown)
            yield return null;

        //ストーリー再生その２
        waiting = true;
        PlotDialogueBeginnerGuide.Instance.Show(11, delegate ()
        {
            waiting = false;
        }, false, true);
        while (waiting)
            yield return null;

        MonoSingleton<AudioManager>.ins.StopBGM();

        // Yields one frame after stopping the BGM before the reward result is shown.
        yield return null;
        Singleton<MenuMissionResult>.ins.Show(BeginnerGuideManager.CommonReward, null);
        while (Singleton<MenuMissionResult>.ins.IsShown)
            yield return null;
        
        MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 6);
		OnTutorialEnd();
    }

	/// <summary>
	/// Replays dialogues 9 and 11 back to back with no menus, gacha or reward, then starts the
	/// lobby BGM and ends the tutorial.
	/// </summary>
	protected override IEnumerator RecallProcess()
    {
        MonoSingleton<AudioManager>.ins.StopBGM();
        bool waiting = true;

        waiting = true;
        PlotDialogueBeginnerGuide.Instance.Show(9, delegate ()
        {
            waiting = false;
        }, false, true);
        while (waiting)
            yield return null;

        waiting = true;
        PlotDialogueBeginnerGuide.Instance.Show(11, delegate ()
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
        // When StandardErrorHandler reports an error, the formation is left unchanged and no
        // request is sent.
        if (data.StandardErrorHandler()) return;

        //今持ってるメイド情報を編成に入れておく
        var playerInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        MaidInfo maid = playerInfo.maidList.Find(x => x.configid == 3005);
        if (maid != null)
        {
            // Only slots 0 to 3 are scanned, and the maid goes into the first empty one. Example:
            // formation starting [7, 0, 9, 0] puts the maid at index 1 and stops. When none of the
            // four is 0, nothing is placed, yet the request below is still sent.
            for (int i = 0; i < 4; ++i)
            {
                if (playerInfo.profile.formation[i] == 0)
                {
                    playerInfo.profile.formation[i] = maid.id;
                    break;
                }
            }
            // The same request as the formation step: the full formation, item formation and
            // captain go to adjustBattleInfo with the OnUpdateFormation signal.
            var aArg = new JsonObject();
            aArg.Add("battleformation", playerInfo.profile.formation);
            aArg.Add("itemformation", playerInfo.profile.itemformation);
            aArg.Add("captain", playerInfo.profile.captain);
            MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.adjustBattleInfo", aArg, E_SignalType.OnUpdateFormation);
        }
    }
}
