/*
 * Runs the PVP chip screen. The chip list comes from the static PVP maid configuration, with
 * counts from the local player. One unlocked chip is tracked as the selection, and a repeating
 * timer keeps the BP, record, money and cost labels current. Search either refreshes and fights
 * for a chip that already has cached opponents, or asks the server for opponents and caches them
 * before starting the battle. Both paths set the battle-started flag only when a battle log comes
 * back.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SimpleJson;
using UnityEngine;

[JSonSerializable]
public class RespGetChipsInfo
{
    /// <summary>
    /// Missing fields keep these defaults: an empty chip array and a score of -1.
    /// </summary>
    [JSonMember(SuppressThrowWhenMissing = true)]
    public ChipInfo[] chips = new ChipInfo[0];
	
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int nScore = -1;
}

public class UIMenuPVP : MenuRootController
{
    public UIChipList    m_chipList;
    public UIChipDetails m_chipDetails;
    public UILabel       m_lbBPCur;
    public UILabel       m_lbBPMax;
    public UISprite      m_padBP;
	
    public UILabel       m_lbPKWin;
    public UILabel       m_lbPKLose;
    public UILabel       m_lbSearch;
    public UILabel       m_lbScore;
    public UILabel       m_lbCoin;
	
    private UIChipInfo      m_uiChipInfo = null;
    private bool            m_isPlayerUpdating = false;
	
    public void Initialize()
    {
        // One entry per configured PVP maid, in configuration order, including maids the player
        // holds no chips for.
        List<ChipInfo> chips = new List<ChipInfo>();
        for (int i = 0; i < StaticConfigure.ins.pvpMaidConf.Length; ++i)
        {
            var pvpMaid = StaticConfigure.ins.pvpMaidConf[i];
            ChipInfo chip = new ChipInfo() {
                configid = pvpMaid.id,
                amount = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetChipCount(pvpMaid.id)
            };
            chips.Add(chip);
        }
        m_chipList.SetChips(chips.ToArray());
        // The details panel shows the first configured chip even when it is locked.
        m_chipDetails.SetChipInfo(chips[0]);
        // A selection is seeded only when none exists yet. If the first chip is locked, SelectChip
        // ignores it and nothing is selected until the player picks a chip.
        if (m_uiChipInfo == null)
        {
            UIChipInfo ui = m_chipList.m_uiChipInfoList[0];
            SelectChip(ui);
        }
        
        // The flag keeps this to a single repeating timer however often Initialize runs. Labels
        // refresh now and then once per second.
        if (!m_isPlayerUpdating)
        {
            m_isPlayerUpdating = true;
            UpdatePlayerInfo();
            InvokeRepeating("UpdatePlayerInfo", 1, 1);
        }
        Singleton<TutorialManager>.ins.StartInClient(19);
    }
    
    private void OnResumed()
    {
        // Rebuilds the selected tile with the player's current chip count, then reapplies the
        // marker that SetChipInfo clears.
        if (m_uiChipInfo != null)
        {
            m_uiChipInfo.SetChipInfo(new ChipInfo()
             {
                configid = m_uiChipInfo.m_chip.configid,
                amount = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetChipCount(m_uiChipInfo.m_chip.configid)
            });
            m_chipDetails.SetChipInfo(m_uiChipInfo.m_chip);
            UIChipInfo tmp = m_chipList.m_uiChipInfoList.Find(x => x.m_chip.configid == m_uiChipInfo.m_chip.configid);
            if (tmp != null)
            {
                tmp.SetSelection(true);
            }
        }
    }
    
    private void UpdatePlayerInfo()
    {
        PlayerInfo info = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        float curBP = info.profile.CurBP;
        m_lbBPCur.text = curBP.ToString ("0");
        m_lbBPMax.text = "/" + info.profile.MaxBP.ToString();
        // Fill ratio of the BP bar, e.g. 30 current of 120 max gives 0.25.
        m_padBP.fillAmount = curBP / info.profile.MaxBP;
        
        m_lbPKWin.text = info.profile.pkWin.ToString();
        m_lbPKLose.text = info.profile.pkLose.ToString();
        m_lbCoin.text = info.profile.money + "cc";
        // The level-based search cost shown here is checked again against money in OnSearch.
        int pvpCost = PlayerInfo.GetPVPCostByLevel(info.profile.lv);
        m_lbSearch.text = pvpCost + "cc";
        m_lbScore.text = string.Format(Localization.instance.Get("PVPMAID_Score"), Singleton<PlayerInfoManager>.ins.LocalPlayer.PVPScore);
    }
	
    //-----------------------------
    // 事件直接回调开始
    //-----------------------------
    private void OnBP(GameObject go)
    {
        Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.BP, UpdatePlayerInfo);
    }
    
    private void OnTemple()
    {
        Singleton<MenuPVPTemple>.ins.Show();
    }
	
    /// <summary>
    /// Checks run in order: BP, then a selection, then money. The first failure stops the search. A
    /// BP shortfall opens the purchase screen with UpdatePlayerInfo as its callback, so the labels
    /// refresh afterwards.
    /// </summary>
    private void OnSearch()
    {
        // 检查BP
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurBP < StaticConfigure.ins.playerAttr.oldPVPBPCost)
        {
            // 如果BP不足，调出购买BP的界面
            Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.BP, UpdatePlayerInfo);
            return;
        }
        // 检查Chip
        if (m_uiChipInfo == null)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPMAID_PleaseSelect"));
            return;
        }
        // 检查coin
        PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        int pvpCost = PlayerInfo.GetPVPCostByLevel(localPlayer.profile.lv);
        if (localPlayer.profile.money < pvpCost)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVP_MoneyNotEnough"));
            return;
        }
		
        // 直接开始没有写入缓存的对战，检查一下有没有这个对手
        if (Singleton<PlayerInfoManager>.ins.PVPInfo.IsValid(m_uiChipInfo.m_chip.configid))
        {
            // In this branch the chip id is not sent. Only a refresh of page 0 is requested before
            // the battle starts.
            JsonObject req = new JsonObject();
            int page = 0;
            req.Add("nPage", page);
            MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.refreshPVPEntity", req, E_SignalType.OnPVP, delegate(JsonObject data) {
                if (data.StandardErrorHandler())
                {
                    return;
                }
                BattleProxy.StartPVPBattle(delegate(BattleLog battlelog) {
                    if (battlelog != null)
                    {
                        Singleton<PlayerInfoManager>.ins.PVPInfo.m_isBattleStarted = true;
                    }
                }, true);
            });
        }
        else
        {
            // 拉取对手信息
            JsonObject req = new JsonObject();
            int page = 0;
            req.Add("nPage", page);
            req.Add("nChipID", m_uiChipInfo.m_chip.configid);
            MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.searchPlayerByPVP", req, E_SignalType.OnPVP, delegate(JsonObject data) {
                if (data.StandardErrorHandler())
                {
                    return;
                }
                var resp = data.ToString().FromJSonString<PVPEntityResponse>();
                // A missing or empty opponent list ends with a retry message and nothing is
                // cached.
                if (resp.pvpEntities == null || resp.pvpEntities.Length < 1)
                {
                    Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPMAID_TryAgainLater"));
                    return;
                }
                // Cached under the chip id that the IsValid check above looks up.
                Singleton<PlayerInfoManager>.ins.PVPInfo.SetPVPInfo(m_uiChipInfo.m_chip.configid, resp.pvpEntities);
                BattleProxy.StartPVPBattle(delegate(BattleLog battlelog) {
                    if (battlelog != null)
                    {
                        Singleton<PlayerInfoManager>.ins.PVPInfo.m_isBattleStarted = true;
                    }
                }, true);
            });
        }
    }
	
    private void OnRanking()
    {
        Singleton<MenuPVPRank>.ins.Show();
    }
	
    private void OnAnnounce()
    {
        Singleton<MenuAnnounce>.ins.Show(null);
    }
	
    private void OnBack()
    {
        Unload();
    }
    //------------------------------
    // 事件直接回调结束
    //------------------------------
	
    private void ClickChip(int index)
    {
        // Indexes follow the order built in Initialize. Unlike OnChipSelect, this does not update
        // the details panel.
        UIChipInfo ui = m_chipList.m_uiChipInfoList[index];
        SelectChip(ui);
        ui.PlayHighlight();
    }
	
    private void OnChipSelect(GameObject go)
    {
        var ui = go.GetComponent<UIChipInfo>();
        SelectChip(ui);
        ui.PlayHighlight();
        // The details update even for a locked chip, which SelectChip refuses to select.
        m_chipDetails.SetChipInfo(ui.m_chip);
    }
    
    private void SelectChip(UIChipInfo uiChipInfo)
    {
        // A locked chip never becomes the selection, and the previous selection is left intact.
        if (uiChipInfo.m_chip.IsLocked(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv))
        {
            return;
        }
        if (m_uiChipInfo != null)
        {
            m_uiChipInfo.SetSelection(false);
        }
        m_uiChipInfo = uiChipInfo;
        m_uiChipInfo.SetSelection(true);
    }
}
