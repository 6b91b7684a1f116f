/*
 * Runs the temple screen where the player hires a guard NPC. Initialize builds the NPC list from
 * temple configuration, shows the current guard and chooses the NPC the details panel opens on.
 * Clicking an NPC moves one shared set of buy buttons under that NPC's tile. Buying checks for a
 * different existing guard and the maximum, asks for confirmation, checks gold or money, then
 * sends a request whose reply updates GuardInfo and the guard slot. Server requests are skipped in
 * Local connection state.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SimpleJson;
using UnityEngine;

[JSonSerializable]
public class RespGetMaidNPC
{
    [JSonMember]
    public int nMaidID;
	
    [JSonMember]
    public int nSucceed;
	
    [JSonMember]
    public int nFailed;
	
    [JSonMember]
    public int nTimes;
}

public class UIMenuPVPTemple : MenuRootController
{
    public UICurrentGuard   m_currentGuard;
    public UINPCList        m_npcList;
    public UINPCDetails     m_npcDetails;
    
    public Transform        m_guardListButtonRoot;
    public Transform        m_guardListButtons;
    public UILabel          m_lbGuardNTimes;
    
    public UILabel          m_lbGold;
    public UILabel          m_lbMoney;
    
    public void Initialize()
    {
        List<NPCNode> npcNodeList = new List<NPCNode>();
        foreach (var x in StaticConfigure.ins.pvpTemples)
        {
            PVPTempleConfigure pvpNPCConf = x;
            // Pairs each temple entry with the battle NPC of the same id.
            NPCNode node = new NPCNode() {
                m_templeConf = pvpNPCConf,
                m_npcConf = StaticConfigure.ins.battlenpcs.Find(y => {return y.id == pvpNPCConf.id;}),
            };
            // Entries without a matching battle NPC are logged and left out of the list.
            if (null == node.m_npcConf)
            {
                Debug.LogError("NPC not found: " + pvpNPCConf.ToJSonString());
                continue;
            }
            // Locked entries stay in the list but are marked excluded, with the unlock level as
            // the reason, e.g. unlockLv 20 while the player is level 15.
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < pvpNPCConf.unlockLv)
            {
                node.m_isExcluded = true;
                node.m_reason = string.Format(Localization.instance.Get("PVPMaid_UnlockLevel"), pvpNPCConf.unlockLv);
            }
            npcNodeList.Add(node);
        }
        m_npcList.SetNPCs(npcNodeList);
        UpdateCurrentGuard();
        
        GuardInfo guardInfo = Singleton<PlayerInfoManager>.ins.GuardInfo;
        // With a valid guard the details open on it. Otherwise they open on the first list entry,
        // which may be excluded.
        if (guardInfo.IsValid)
        {
            m_npcDetails.SetNPC(NPCNode.Create(guardInfo));
        }
        else
        {
            m_npcDetails.SetNPC(npcNodeList[0]);
        }
        if (!Singleton<TutorialManager>.ins.IsInTutorial)
            Singleton<TutorialManager>.ins.StartInClient(20);

        // 首次进入庙宇，如果次数用完，则弹出提示
        if (!Singleton<TutorialManager>.ins.IsInTutorial
            && !Singleton<MenuPVPTemple>.ins.m_popupPrompted
            && guardInfo.m_npcID != 0
            && guardInfo.m_times <= 0)
        {
            // The popup needs no running tutorial, no earlier popup from this menu instance, a
            // guard NPC id and no times left. It must come after UpdateCurrentGuard, because
            // OnBattleHistory reads the guard through m_currentGuard.
            Singleton<MenuPVPTemple>.ins.m_popupPrompted = true;
            OnBattleHistory(null);
        }
    }
    
    private void UpdateCurrentGuard()
    {
        // Called after each guard change so the slot and the currency labels stay in step.
        m_currentGuard.SetGuard(Singleton<PlayerInfoManager>.ins.GuardInfo);
        UpdatePlayerProfile();
    }
    
    private void UpdatePlayerProfile()
    {
        PlayerInfo info = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        m_lbGold.text = info.profile.gold.ToString() + "G";
        m_lbMoney.text = info.profile.money.ToString() + "cc";
    }
    
    // Message
    private void OnResume()
    {
        // On resume only the currency labels refresh, and the guard slot is left as it is.
        UpdatePlayerProfile();
    }
    
    private void OnCurrentGuardClicked(GameObject go)
    {
        if (m_currentGuard.m_guardInfo.IsValid)
        {
            m_npcDetails.SetNPC(NPCNode.Create(m_currentGuard.m_guardInfo));
            m_currentGuard.ShowButtons(true);
        }
        m_currentGuard.PlayHighlight();
        // Null sends the buy buttons back to their root and restores the tile they were on.
        SetGuardListButtons(null);
    }
    
    private void OnBattleHistory(GameObject go)
    {
        // Total battles is wins plus losses, e.g. 4 wins and 2 losses give 6 battles with 4 wins.
        string content = string.Format(Localization.instance.Get("PVPMaid_BattleHistoryContent"),
             Localization.instance.Get(m_currentGuard.m_guardInfo.NPCConf.name),
             m_currentGuard.m_guardInfo.m_succeedTimes + m_currentGuard.m_guardInfo.m_failTimes,
             m_currentGuard.m_guardInfo.m_succeedTimes);
        Singleton<MenuMessageBox>.ins.Show(
            content,
            Localization.instance.Get("PVPMaid_BattleHistoryTitle"));
    }
    
    private void OnCancelGuard(GameObject go)
    {
        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPMaid_CancelGuardConfirm"), string.Empty, delegate(bool isOK) {
            if (isOK)
            {
                // In Local state confirming sends nothing.
                if ( MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local )
                {
                    JsonObject req = new JsonObject();
                    MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.clearMaidNPC", req, E_SignalType.OnPVP, (JsonObject data) => {
                        if (data.StandardErrorHandler())
                            return;
                        // Only the count is zeroed locally before the slot is redrawn.
                        Singleton<PlayerInfoManager>.ins.GuardInfo.m_times = 0;
                        UpdateCurrentGuard();
                    });
                }
            }
        });
    }
	
    private void OnNPCGuardClicked(GameObject go)
    {
        var ui = go.GetComponent<UINPCInfo>();
        if (ui.m_npcNode.CanSelect)
        {
            SetGuardListButtons(ui);
        }
        ui.PlayHighlight();
        m_npcDetails.SetNPC(ui.m_npcNode);
        m_currentGuard.ShowButtons(false);
    }
    
    private void SetGuardListButtons(UINPCInfo uiNPCInfo)
    {
        // The buttons' current parent marks the tile that last hosted them. That tile gets its NPC
        // info back before the buttons move.
        UINPCInfo oldOne = m_guardListButtons.parent.GetComponent<UINPCInfo>();
        if (oldOne != null)
        {
            oldOne.ShowNPCInfo(true);
        }
        if (uiNPCInfo == null)
        {
            m_guardListButtons.parent = m_guardListButtonRoot;
        }
        else
        {
            uiNPCInfo.ShowNPCInfo(false);
            m_lbGuardNTimes.text = string.Format(Localization.instance.Get("PVPMaid_GuardNTimes"), uiNPCInfo.m_npcNode.m_templeConf.guideTimes);
            m_guardListButtons.parent = uiNPCInfo.transform;
            // Zeroed so the buttons sit at the new tile's origin instead of keeping their old
            // offset.
            m_guardListButtons.localPosition = Vector3.zero;
        }
    }
    
    private void OnBuyMaidNPC(JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }
        var resp = data.ToString().FromJSonString<RespBuyMaidNPC>();
        Singleton<PlayerInfoManager>.ins.GuardInfo.SetValue(resp.nMaidID, resp.nSucceed, resp.nFailed, resp.nTimes);
        UpdateCurrentGuard();
    }
    
    /// <summary>
    /// A different NPC cannot be hired while a valid guard exists, but topping up the same NPC
    /// passes this check.
    /// </summary>
    private bool CheckBeforeBuy(UINPCInfo uiNPCInfo)
    {
        // 检查是否重复
        if (m_currentGuard.m_guardInfo.IsValid && m_currentGuard.m_guardInfo.m_npcID != uiNPCInfo.m_npcNode.m_npcConf.id)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPMaid_ExistingGuard"));
            return false;
        }
        PVPTempleConfigure templeNPCConf = m_currentGuard.m_guardInfo.PVPTempleConf;
        // Rejects when the held count already reaches the maximum, e.g. 10 of 10. Without a guard
        // configuration this check is skipped.
        if (templeNPCConf != null && m_currentGuard.m_guardInfo.m_times >= templeNPCConf.maxGuideTimes)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPMaid_AlreadyGuardMax"));
            return false;
        }
        return true;
    }
	
    private void DoBuyGuard(UINPCInfo uiNPCInfo, int isMax, int times)
    {
        string showContent = string.Empty;
        int cost = 0;
        // Gold is charged whenever the gold price is positive, otherwise silver. The cost is the
        // unit price times the times, e.g. 50 gold times 5 gives 250.
        if (uiNPCInfo.m_npcNode.m_templeConf.guideCostGoldCoin > 0)
        {
            showContent = Localization.instance.Get("PVPMaid_BuyConfirmGold");
            cost = uiNPCInfo.m_npcNode.m_templeConf.guideCostGoldCoin * times;
        }
        else
        {
            showContent = Localization.instance.Get("PVPMaid_BuyConfirmCoin");
            cost = uiNPCInfo.m_npcNode.m_templeConf.guideCostSilverCoin * times;
        }
		
        Singleton<MenuMessageBox>.ins.Show(string.Format(showContent, cost,
            Localization.instance.Get(uiNPCInfo.m_npcNode.m_npcConf.name), times), string.Empty, delegate (bool isOK) {
            if (isOK)
            {
                // 检查金币余额
                if (uiNPCInfo.m_npcNode.m_templeConf.guideCostGoldCoin > 0)
                {
                    // The balance is checked only after confirmation, against the same currency
                    // that priced the offer.
                    if (cost > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold)
                    {
                        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPMaid_GoldNotEnough"));
                        return;
                    }
                }
                else
                {
                    if (cost > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money)
                    {
                        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPMaid_MoneyNotEnough"));
                        return;
                    }
                }
                // Buy
                if ( MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local )
                {
                    JsonObject req = new JsonObject();
                    req.Add("nID", uiNPCInfo.m_npcNode.m_templeConf.id);
                    // The server gets the temple id and a 0 or 1 max flag, not the times count
                    // shown in the dialog.
                    req.Add("bMax", isMax);
                    MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.buyMaidNPC", req, E_SignalType.OnPVP, OnBuyMaidNPC);
                }
            }
        });
    }
	
    //------------------------------
    // 事件直接回调开始
    //-----------------------------
    private void OnBuyNTimes(GameObject go)
    {
        // The buttons sit two levels below the NPC tile they were moved to in SetGuardListButtons.
        UINPCInfo uiNPCInfo = go.transform.parent.parent.GetComponent<UINPCInfo>();
        if (!CheckBeforeBuy(uiNPCInfo))
        {
            return;
        }
        int times = uiNPCInfo.m_npcNode.m_templeConf.guideTimes;
        DoBuyGuard(uiNPCInfo, 0, times);
    }
    
    private void OnBuyMax(GameObject go)
    {
        UINPCInfo uiNPCInfo = go.transform.parent.parent.GetComponent<UINPCInfo>();
        if (!CheckBeforeBuy(uiNPCInfo))
        {
            return;
        }
        // Buys only what remains up to the maximum, e.g. max 10 with 3 held gives 7.
        int times = uiNPCInfo.m_npcNode.m_templeConf.maxGuideTimes - m_currentGuard.m_guardInfo.m_times;
        DoBuyGuard(uiNPCInfo, 1, times);
    }
    
    private void OnBack(GameObject go)
    {
        Unload();
    }
    //------------------------------
    // 事件直接回调结束
    //------------------------------
}
