/*
 * Receives server pushes as JsonObject payloads, one public method per route name given in its
 * RequestHandler attribute, and turns them into client-side effects. Most handlers log their own
 * name and pass the untouched payload to SignalSlot.Fire under an E_SignalType, leaving all
 * interpretation to whoever listens for that signal. A few first deserialize the payload's JSON
 * text into a typed response and write it into PlayerInfoManager's LocalPlayer, its mission,
 * branch and tower engines, or GameHintManager; each of these does its writes before firing, so
 * listeners see the updated state. Several routes share one signal, so listeners of a shared
 * signal cannot tell from the signal alone which route arrived. OnAwake separately caches the text
 * of two protocol resources in static strings.
 */
using System;
using SimpleJson;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A single component instance holds every route handler, so adding a route means adding a method
/// here with a unique RequestHandler name and a JsonObject parameter.
/// </summary>
public class WWWCallback : MonoSingleton<WWWCallback>
{
    /// <summary>
    /// Both protocol strings stay null until OnAwake runs, so code that reads them earlier in
    /// startup gets null rather than text.
    /// </summary>
    public static string strServerProtos;
    public static string strClientProtos;

    /// <summary>
    /// Loads the assets named serverProtos and clientProtos from a Resources folder. If either is
    /// missing or is not a TextAsset, the as-cast yields null and reading .text throws, so the
    /// assignments after it are skipped.
    /// </summary>
    protected override void OnAwake()
    {
        Debug.Log("Read serverProtos.txt & clientProtos.txt");
        strServerProtos = (Resources.Load("serverProtos") as TextAsset).text;
        strClientProtos = (Resources.Load("clientProtos") as TextAsset).text;
    }

    /// <summary>
    /// Five routes (disconnect, onAdd, onLeave, onTestArray, onMaidChange) only write a log line:
    /// they change no state and fire no signal, so nothing else in the client learns of them.
    /// </summary>
    [RequestHandler("disconnect")]
    public void OnDisconnect(JsonObject data)
    {
        Debug.Log("OnDisconnect");
    }

    [RequestHandler("onAdd")]
    public void OnAdd(JsonObject data)
    {
        Debug.Log("OnAdd");
    }

    [RequestHandler("onLeave")]
    public void OnLeave(JsonObject data)
    {
        Debug.Log("OnLeave");
    }

    [RequestHandler("onTestArray")]
    public void OnTestArray(JsonObject data)
    {
        Debug.Log("OnTestArray");
    }

    /// <summary>
    /// The full player snapshot: it replaces LocalPlayer wholesale and then seeds the three engines
    /// from it.
    /// </summary>
    [RequestHandler("onPlayerAll")]
    public void OnPlayer(JsonObject data)
    {
        Debug.Log("OnPlayer");
        // The payload is turned back into JSON text and parsed as a PlayerInfo, so field names in
        // the server message must match PlayerInfo's members for them to be filled.
        Singleton<PlayerInfoManager>.ins.LocalPlayer = data.ToString().FromJSonString<PlayerInfo>();
        // This must come after LocalPlayer is assigned, because the mission id, state and chapter
        // are read from the new profile; the engines are not fed from the raw data.
        Singleton<PlayerInfoManager>.ins.MissionEngine.SetMissionInfo(
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.missionId,
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.missionState,
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.missionChapter);

        Singleton<PlayerInfoManager>.ins.BranchEngine.SetBranchInfo(
            Singleton<PlayerInfoManager>.ins.LocalPlayer.branchInfo);

        // Tower state comes from the snapshot here, while onTowerChange later replaces it again
        // through the same SetAllTowerInfo call.
        Singleton<PlayerInfoManager>.ins.TowerEngine.SetAllTowerInfo(
            Singleton<PlayerInfoManager>.ins.LocalPlayer.towerInfo);
        // Fired last so that any listener reading LocalPlayer or the engines already sees the
        // values from this payload.
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPlayer, data);
    }

    [RequestHandler("onLevelInfo")]
    public void OnLevelInfo(JsonObject data)
    {
        Debug.Log("OnLevelInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnLevelInfo, data);
    }

    [RequestHandler("onAllLevelInfo")]
    public void OnAllLevelInfo(JsonObject data)
    {
        Debug.Log("OnAllLevelInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnAllLevelInfo, data);
    }

    [RequestHandler("onMaidChange")]
    public void OnMaidChange(JsonObject data)
    {
        Debug.Log("OnMaidChange");
    }

    [RequestHandler("onResultOneBattle")]
    public void OnBattleResult(JsonObject data)
    {
        Debug.Log("OnBattleResult");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnBattleResult, data);
    }

    [RequestHandler("onMissionInfo")]
    public void OnMissionInfo(JsonObject data)
    {
        Debug.Log("OnMissionInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnMissionInfo, data);
    }

    [RequestHandler("onSetMissionInfo")]
    public void OnSetMissionInfo(JsonObject data)
    {
        Debug.Log("OnSetMissionInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnSetMissionInfo, data);
    }

    [RequestHandler("onSetOneBranchInfo")]
    public void OnSetOneBranchInfo(JsonObject data)
    {
        Debug.Log("OnSetOneBranchInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnSetBranchInfo, data);
    }

    [RequestHandler("onStartMission")]
    public void OnStartMission(JsonObject data)
    {
        Debug.Log("OnStartMission");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnStartMission, data);
    }

    [RequestHandler("onFinishEntity")]
    public void OnFinishEntity(JsonObject data)
    {
        Debug.Log("OnFinishEntity");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnFinishEntity, data);
    }

    [RequestHandler("onBranchInfo")]
    public void OnBranchInfo(JsonObject data)
    {
        Debug.Log("OnBranchInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnBranchInfo, data);
    }

    [RequestHandler("onStartOneBranch")]
    public void OnStartOneBranch(JsonObject data)
    {
        Debug.Log("OnStartOneBranch");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnStartOneBranch, data);
    }

    [RequestHandler("onFinishBranchEntity")]
    public void OnFinishBranchEntity(JsonObject data)
    {
        Debug.Log("OnFinishBranchEntity");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnFinishBranchEntity, data);
    }

    [RequestHandler("onTowerInfo")]
    public void OnTowerInfo(JsonObject data)
    {
        Debug.Log("OnTowerInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnTowerInfo, data);
    }

    [RequestHandler("onTowerChange")]
    public void OnTowerChange(JsonObject data)
    {
        Debug.Log("OnTowerChange");
        // Replaces all tower info with the towerInfoArray member of the parsed TowerInfoArray, not
        // just the towers that changed, and only then fires the signal.
        Singleton<PlayerInfoManager>.ins.TowerEngine.SetAllTowerInfo(
            data.ToString().FromJSonString<TowerInfoArray>().towerInfoArray);

        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnTowerChange, data);
    }

    [RequestHandler("onOpenTowerBox")]
    public void OnOpenTowerBox(JsonObject data)
    {
        Debug.Log("OnOpenTowerBox");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnOpenTowerBox, data);
    }

    [RequestHandler("onStartTower")]
    public void OnStartTower(JsonObject data)
    {
        Debug.Log("OnStartTower");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnStartTower, data);
    }

    [RequestHandler("onRestartTower")]
    public void OnRestartTower(JsonObject data)
    {
        Debug.Log("OnRestartTower");
        // Only runs the payload through StandardErrorHandler with a null argument and ignores its
        // result; no state is changed and no signal is fired for this route.
        data.StandardErrorHandler(null);
    }

    [RequestHandler("onGetGiftByCode")]
    public void OnGetGiftByCode(JsonObject data)
    {
        Debug.Log("OnGetGiftByCode");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGetGiftByCode, data);
    }

    [RequestHandler("onMonthly")]
    public void OnMonthly(JsonObject data)
    {
        Debug.Log("OnMonthly");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnMonthly, data);
    }

    [RequestHandler("onUpdateFormation")]
    public void OnUpdateFormation(JsonObject data)
    {
        Debug.Log("OnUpdateFormation");
        // The parsed response may be null, and so may its battleformation, which is why both are
        // checked before use.
        RespUpdateFormation resp = data.ToString().FromJSonString<RespUpdateFormation>();
        // The formation is stored only when it has exactly 12 entries; for example an array of 11
        // or 13 leaves the profile's formation as it was.
        if (resp != null && resp.battleformation != null && resp.battleformation.Length == 12)
        {
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.formation = resp.battleformation;
        }

        // The signal fires whether or not the formation was stored, so listeners should not assume
        // the profile changed.
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnUpdateFormation, data);
    }

    [RequestHandler("onUpdateAlchemyFormation")]
    public void OnUpdateAlchemyFormation(JsonObject data)
    {
        Debug.Log("onUpdateAlchemyFormation");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnUpdateAlchemyFormation, data);
    }

    [RequestHandler("onPlayerChange")]
    public void OnPlayerChange(JsonObject data)
    {
        Debug.Log("OnPlayerChange");
        // Unlike the formation route, the parsed response is passed to LocalPlayer.Update without
        // a null check, and LocalPlayer must already exist from an earlier onPlayerAll.
        RespPlayerChange resp = data.ToString().FromJSonString<RespPlayerChange>();
        Singleton<PlayerInfoManager>.ins.LocalPlayer.Update(resp);
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPlayerChange, data);
    }

    [RequestHandler("onAssistBattle")]
    public void OnAssistBattle(JsonObject data)
    {
        Debug.Log("OnAssistBattle");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnAssistBattle, data);
    }

    [RequestHandler("onAssistByFriend")]
    public void OnAssistByFriend(JsonObject data)
    {
        Debug.Log("OnAssistByFriend");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnAssistByFriend, data);
    }

    [RequestHandler("onAssistByOther")]
    public void OnAssistByOther(JsonObject data)
    {
        Debug.Log("OnAssistByOther");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnAssistByOther, data);
    }

    [RequestHandler("onSetAssist")]
    public void OnSetAssist(JsonObject data)
    {
        Debug.Log("OnSetAssist");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnSetAssist, data);
    }

    /// <summary>
    /// Seven friend routes (remove, request, list, request list, add answer, search, rank list) all
    /// fire the same OnFriend signal with their raw payload; listeners have to look inside the data
    /// to tell them apart.
    /// </summary>
    [RequestHandler("onFriendRemove")]
    public void OnFriendRemove(JsonObject data)
    {
        Debug.Log("OnFriendRemove");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnFriend, data);
    }

    [RequestHandler("onFriendRequest")]
    public void OnFriendRequest(JsonObject data)
    {
        Debug.Log("OnFriendRequest");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnFriend, data);
    }

    [RequestHandler("onFriendList")]
    public void OnFriendList(JsonObject data)
    {
        Debug.Log("OnFriendList");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnFriend, data);
    }

    [RequestHandler("onFriendRequestList")]
    public void OnFriendRequestList(JsonObject data)
    {
        Debug.Log("OnFriendRequestList");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnFriend, data);
    }

    [RequestHandler("onFriendAddAnswer")]
    public void OnFriendAddAnswer(JsonObject data)
    {
        Debug.Log("OnFriendAddAnswer");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnFriend, data);
    }

    [RequestHandler("onSearchFriend")]
    public void OnSearchFriend(JsonObject data)
    {
        Debug.Log("OnSearchFriend");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnFriend, data);
    }

    [RequestHandler("onFriendRankList")]
    public void OnFriendRankList(JsonObject data)
    {
        Debug.Log("OnFriendRankList");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnFriend, data);
    }

    /// <summary>
    /// Six routes, from entity refresh and player search through the four maid NPC actions, all
    /// share the OnPVP signal in the same way.
    /// </summary>
    [RequestHandler("onRefreshPVPEntity")]
    public void OnRefreshPVPEntity(JsonObject data)
    {
        Debug.Log("OnRefreshPVPEntity");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPVP, data);
    }

    [RequestHandler("onSearchPlayerPVP")]
    public void OnSearchPlayerPVP(JsonObject data)
    {
        Debug.Log("OnSearchPlayerPVP");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPVP, data);
    }

    [RequestHandler("onMaidNPC")]
    public void OnMaidNPC(JsonObject data)
    {
        Debug.Log("OnMaidNPC");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPVP, data);
    }

    [RequestHandler("onGetMaidNPC")]
    public void OnGetMaidNPC(JsonObject data)
    {
        Debug.Log("OnGetMaidNPC");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPVP, data);
    }

    [RequestHandler("onClearMaidNPC")]
    public void OnClearMaidNPC(JsonObject data)
    {
        Debug.Log("OnClearMaidNPC");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPVP, data);
    }

    [RequestHandler("onBuyMaidNPC")]
    public void OnBuyMaidNPC(JsonObject data)
    {
        Debug.Log("OnBuyMaidNPC");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPVP, data);
    }

    [RequestHandler("onPosts")]
    public void OnPosts(JsonObject data)
    {
        Debug.Log("OnPosts");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPosts, data);
    }

    /// <summary>
    /// Creating a mail and listing mail both fire OnMail, so one listener receives both kinds of
    /// payload.
    /// </summary>
    [RequestHandler("onCreateMail")]
    public void OnCreateMail(JsonObject data)
    {
        Debug.Log("OnCreateMail");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnMail, data);
    }

    [RequestHandler("onMailList")]
    public void OnMailList(JsonObject data)
    {
        Debug.Log("onMailList");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnMail, data);
    }

    [RequestHandler("onNotifyFlag")]
    public void OnNotifyFlag(JsonObject data)
    {
        Debug.Log("onNotifyFlag");
        // When StandardErrorHandler returns true the handler stops here: the flag is not parsed,
        // GameHintManager is untouched and OnNotifyFlag is not fired.
        if (data.StandardErrorHandler(null))
        {
            return;
        }

        // Reached only when the error check returned false; the parsed response is then used
        // without a null check.
        RespNotifyFlag resp = data.ToString().FromJSonString<RespNotifyFlag>();
        // Hint state is updated from the flag before the signal, so listeners see the new flag
        // already applied.
        MonoSingleton<GameHintManager>.ins.SetFlag(resp.flag);
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnNotifyFlag, data);
    }

    [RequestHandler("onAddChip")]
    public void OnAddChip(JsonObject data)
    {
        Debug.Log("OnAddChip");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnChip, data);
    }

    [RequestHandler("onAssistAlchemy")]
    public void OnAssistAlchemy(JsonObject data)
    {
        Debug.Log("OnAssistAlchemy");
        // The signal name differs from the route: onAssistAlchemy fires OnSetAssistAlchemy.
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnSetAssistAlchemy, data);
    }

    [RequestHandler("onBattleCaptureMaid")]
    public void OnBattleCaptureMaid(JsonObject data)
    {
        Debug.Log("OnBattleCaptureMaid");
        // Likewise onBattleCaptureMaid is delivered as OnMaidCatchResult.
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnMaidCatchResult, data);
    }

    [RequestHandler("onGetChipsInfo")]
    public void OnGetChipsInfo(JsonObject data)
    {
        Debug.Log("OnGetChipsInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGetChipsInfo, data);
    }
    
    [RequestHandler("onTarget")]
    public void OnTarget(JsonObject data)
    {
        Debug.Log("OnTarget");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnTarget, data);
    }

    [RequestHandler("onReward")]
    public void OnReward(JsonObject data)
    {
        Debug.Log("OnReward");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnReward, data);
    }

    [RequestHandler("onGM")]
    public void OnGM(JsonObject data)
    {
        Debug.Log("OnGM");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGM, data);
    }

    [RequestHandler("onLeaveMessage")]
    public void OnLeaveMessage(JsonObject data)
    {
        Debug.Log("OnLeaveMessage");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnLeaveMessage, data);
    }

    [RequestHandler("onLeaveMessageList")]
    public void OnLeaveMessageList(JsonObject data)
    {
        Debug.Log("OnLeaveMessageList");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnLeaveMessageList, data);
    }

    [RequestHandler("onPlayerDetails")]
    public void OnPlayerDetails(JsonObject data)
    {
        Debug.Log("OnPlayerDetails");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPlayerDetails, data);
    }

    [RequestHandler("onGetTsukkomi")]
    public void OnGetTsukkomi(JsonObject data)
    {
        Debug.Log("OnGetTsukkomi");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGetTsukkomi, data);
    }

    [RequestHandler("onCollection")]
    public void OnCollection(JsonObject data)
    {
        Debug.Log("OnCollection");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnCollection, data);
    }

    [RequestHandler("onOpenBox")]
    public void OnOpenBox(JsonObject data)
    {
        Debug.Log("OnOpenBox");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnOpenBox, data);
    }

    [RequestHandler("onGetSignature")]
    public void OnGetSignature(JsonObject data)
    {
        Debug.Log("onGetSignature");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGetSignature, data);
    }

    [RequestHandler("onGetLoginInfo")]
    public void OnGetLoginInfo(JsonObject data)
    {
        Debug.Log("OnGetLoginInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGetLoginInfo, data);
    }

    [RequestHandler("onGetFPEX")]
    public void OnGetFPEX(JsonObject data)
    {
        Debug.Log("OnGetFPEX");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGetFPEX, data);
    }

    /// <summary>
    /// Three ranking routes (player rank, rank, top rank) all fire OnPlayerRank with their own
    /// payloads.
    /// </summary>
    [RequestHandler("onGetPlayerRank")]
    public void OnGetPlayerRank(JsonObject data)
    {
        Debug.Log("OnGetPlayerRank");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPlayerRank, data);
    }

    [RequestHandler("onGetRank")]
    public void OnGetRank(JsonObject data)
    {
        Debug.Log("OnGetRank");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPlayerRank, data);
    }

    [RequestHandler("onGetTopRank")]
    public void OnGetTopRank(JsonObject data)
    {
        Debug.Log("OnGetTopRank");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnPlayerRank, data);
    }

    [RequestHandler("onGetActivityState")]
    public void OnGetActivityState(JsonObject data)
    {
        Debug.Log("OnGetActivityState");
        // The activity state route fires the broader OnActivity signal rather than one named after
        // the route.
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnActivity, data);
    }

    [RequestHandler("onBuyMonthly")]
    public void OnBuyMonthly(JsonObject data)
    {
        Debug.Log("OnBuyMonthly");
        // Buying and querying the monthly item both fire OnMonthly, so a listener of that signal
        // receives both payloads.
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnMonthly, data);
    }

    [RequestHandler("onGetLadderInfo")]
    public void OnGetLadderInfo(JsonObject data)
    {
        Debug.Log("OnGetLadderInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGetLadderInfo, data);
    }

    [RequestHandler("onOrderEvent")]
    public void OnOrderEvent(JsonObject data)
    {
        Debug.Log("OnOrderEvent");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnOrderEvent, data);
    }

    [RequestHandler("onGetSocBossList")]
    public void OnGetSocBossList(JsonObject data)
    {
        Debug.Log("OnGetSocBossList");
        // The SocBoss routes map to signals with an AB suffix: boss list to OnListAB, forced
        // rebirth to OnForceReLiveAB, attack to OnAttackAB, attack reward to OnRewardAB and killer
        // info to OnKillerInfoAB.
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnListAB, data);
    }

    [RequestHandler("onForceRebirth")]
    public void OnForceRebirth(JsonObject data)
    {
        Debug.Log("OnForceRebirth");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnForceReLiveAB, data);
    }

    [RequestHandler("onSocBossAttack")]
    public void OnSocBossAttack(JsonObject data)
    {
        Debug.Log("OnSocBossAttack");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnAttackAB, data);
    }

    [RequestHandler("onGetAttackReward")]
    public void OnGetAttackReward(JsonObject data)
    {
        Debug.Log("OnGetAttackReward");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnRewardAB, data);
    }

    [RequestHandler("onGetKiller")]
    public void OnGetKiller(JsonObject data)
    {
        Debug.Log("onGetKiller");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnKillerInfoAB, data);
    }

    [RequestHandler("onGetMonthLoginRewardList")]
    public void OnGetMonthLoginRewardList(JsonObject data)
    {
        Debug.Log("OnGetMonthLoginRewardList");
        // The month login list fires OnRefreshDailyLoginReward, while claiming one reward below
        // fires OnClaimDailyReward.
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnRefreshDailyLoginReward, data);
    }

    [RequestHandler("onGetMonthLoginReward")]
    public void OnGetMonthLoginReward(JsonObject data)
    {
        Debug.Log("onGetMonthLoginReward");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnClaimDailyReward, data);
    }

    [RequestHandler("onGetAchievementList")]
    public void OnGetAchievementList(JsonObject data)
    {
        Debug.Log("OnGetAchievementList");
        // Achievements follow the same split: the list refreshes through OnRefreshAchievement and
        // a claim fires OnClaimAchievement.
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnRefreshAchievement, data);
    }

    [RequestHandler("onGetAchievementReward")]
    public void OnGetAchievementReward(JsonObject data)
    {
        Debug.Log("OnGetAchievementReward");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnClaimAchievement, data);
    }

    [RequestHandler("onBillboardInfo")]
    public void OnBillboardInfo(JsonObject data)
    {
        Debug.Log("OnBillboardInfo");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnBillboardInfo, data);
    }

    [RequestHandler("onGetBillboardReward")]
    public void OnGetBillboardReward(JsonObject data)
    {
        Debug.Log("OnGetBillboardReward");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGetBillboardReward, data);
    }

    /// <summary>
    /// The route name onBillExtra differs from the method name OnGetBillExtra; the RequestHandler
    /// name here is what ties the method to the route.
    /// </summary>
    [RequestHandler("onBillExtra")]
    public void OnGetBillExtra(JsonObject data)
    {
        Debug.Log("onBillExtra");
        Singleton<SignalSlot>.ins.Fire(E_SignalType.OnGetBillExtra, data);
    }
}
