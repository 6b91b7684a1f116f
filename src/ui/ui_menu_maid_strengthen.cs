/*
 * Drives the maid strengthening screen, where one target maid absorbs up to ten material maids.
 * Every change to the target or the materials ends in UpdateHintLabels, which recomputes the money
 * cost, the gold cost and the expected experience, and shows the expected gain as a percentage of
 * levels. Strengthening runs from OnOK or OnMaidAdvancedStrengthen through CheckMaidStrengthen,
 * confirmation dialogs and ConfirmOK. ConfirmOK either applies the result locally or sends a
 * request whose reply lands in OnSoulUpgrade. The backup and materials captured in
 * CheckMaidStrengthen are what the result animation later compares against.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJson;
using System.Linq;

/// <summary>
/// 女仆强化
/// </summary>
public class UIMenuMaidStrengthen : MenuRootController
{
	/// <summary>
	///强化目标 
	/// </summary>
	public UIMaidInfo m_targetMaid;
	/// <summary>
	/// 强化材料
	/// </summary>
	public UIMaidList m_maidList;

	/// <summary>
	/// 已拥有女仆数量
	/// </summary>
	public UILabel m_lbMaidTotalCount;
	/// <summary>
	/// 已选择材料数量
	/// </summary>
	public UILabel m_lbMaidMatCount;
	/// <summary>
	/// 玩家拥有的金币
	/// </summary>
	public UILabel m_lbMoney;
	/// <summary>
	/// 此次强化消耗的金币
	/// </summary>
	public UILabel m_lbMoneyCost;
	/// <summary>
	/// 此次强化期望获得经验
	/// </summary>
	public UILabel m_lbExpectedEXP;

	/// <summary>
	/// 用于标示当前点击的女仆节点
	/// </summary>
	UIMaidInfo m_curMaidInfo;

	/// <summary>
	/// Copy of the target taken before strengthening, so the animation can show the state before
	/// the upgrade.
	/// </summary>
	MaidInfo m_maidTargetBackup;
	MaidInfo[] m_maidMaterials;

	/// <summary>
	/// The three cost and experience totals below are rebuilt by UpdateHintLabels. ConfirmOK checks
	/// them against the player's money and gold, and ConfirmOK and OnTutorialOK read m_expectedExp.
	/// </summary>
	int m_moneyCost = 0;
	int m_goldCost = 0;
	int m_expectedExp = 0;

	public void Initialize()
	{
		// Clears the material slots; the 10 matches the "/10" limit shown in the material counter.
		m_maidList.SetMaids(null, 10);
		UpdateHintLabels();
	}

	/// <summary>
	/// 更新标签
	/// </summary>
	void UpdateHintLabels()
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;

		// The [FFFFFF]...[-] pairs are NGUI colour markup that tint only the current count.
		m_lbMaidTotalCount.text = "[FFFFFF]" + player.maidList.Count + "[-]/" + player.profile.MaxMaidCount;
        m_lbMaidMatCount.text = "[FFFFFF]" + m_maidList.m_maidNodeList.Count + "[-]/10";
		m_lbMoney.text = player.profile.money.ToString() + "cc";
		
		m_moneyCost = 0;
		m_goldCost = 0;
		m_expectedExp = 0;

		foreach (MaidSelNode maidNode in m_maidList.m_maidNodeList)
		{
			// The money cost comes from each material's own config. The gold cost comes from the
			// first maid config with the same rarity, which does not have to be the material's own
			// config.
			m_moneyCost += maidNode.m_info.CachedConf.seCost;
			var conf = StaticConfigure.ins.maids.Find((x) => { return x.rarity == maidNode.m_info.CachedConf.rarity; });
			m_goldCost += conf.seGoldCost;
			int materialExp = 0;
			// Outside the CN region a material gives startEXP plus 40% of GetExpByLevel at its
			// level, doubled once InitMaxLevel is above 1 and the level has reached it. With
			// startEXP 100 and GetExpByLevel 500 that gives 300, or 600 when doubled. In CN the
			// factor is 55% with no doubling, so 375.
			if (StaticConfigure.APP_REAGION != "CN")
			{
				if (maidNode.m_info.InitMaxLevel <= 1 || maidNode.m_info.lv < maidNode.m_info.InitMaxLevel)
				{
					materialExp = (int)(maidNode.m_info.CachedConf.startEXP + 0.4f * MaidInfo.GetExpByLevel(maidNode.m_info.CachedConf.rarity, maidNode.m_info.lv));
				}
				else
				{
					materialExp = (int)((maidNode.m_info.CachedConf.startEXP + 0.4f * MaidInfo.GetExpByLevel(maidNode.m_info.CachedConf.rarity, maidNode.m_info.lv)) * 2);
				}
			}
			else
			{
				materialExp = (int)(maidNode.m_info.CachedConf.startEXP + 0.55f * MaidInfo.GetExpByLevel(maidNode.m_info.CachedConf.rarity, maidNode.m_info.lv));
			}
			m_expectedExp += materialExp;
		}

		var vipConf = player.profile.GetVIPConfigure();
		if (vipConf != null)
		{
			// MaidUpgrade is read in ten-thousandths: 1500 scales 1000 experience by 1.15 to 1150.
			m_expectedExp = (int)(m_expectedExp * (vipConf.MaidUpgrade / 10000f + 1));
		}

		// When the player cannot afford the cost, the cost is shown in red but the action is not
		// blocked here; ConfirmOK does the blocking.
		if (m_moneyCost > player.profile.money)
		{
			m_lbMoneyCost.text = "[ff0000]" + m_moneyCost + "[-]cc";
		}
		else {
			m_lbMoneyCost.text = m_moneyCost.ToString() + "cc";
		}

		//预计强化获得经验
		if (m_targetMaid.m_maidNode == null)
		{
			m_lbExpectedEXP.text = "0%";
		}
		else
		{
			// A protobuf round trip gives a separate copy, so the simulation below never changes
			// the real target maid.
			var backup = m_targetMaid.m_maidNode.m_info.ToProtoBuff().FromProtoBuff<MaidInfo>();
			float result = 0f;
			int remainExp = m_expectedExp;
			// Spends the expected experience level by level and adds the fraction of each level
			// that gets filled. Example: lv 5 with exp 1000, where GetExpByLevel gives 800 for lv
			// 5 and 1200 for lv 6. Then needExp is 200, and 300 experience adds 200/400 = 0.5 and
			// raises lv to 6. The remaining 100 against a 1200 to 1700 span adds 0.2, so the label
			// shows "70%". The loop stops at CurMaxLevel.
			while (remainExp > 0 && backup.lv < backup.CurMaxLevel) {
				int lastLevelExp = MaidInfo.GetExpByLevel(backup.CachedConf.rarity, backup.lv);
				int currentExp = backup.exp;
				int nowLevelMaxExp = MaidInfo.GetExpByLevel(backup.CachedConf.rarity, backup.lv + 1);
				int needExp = nowLevelMaxExp - currentExp;
				int gainExp = Mathf.Min(remainExp , needExp);
				
				if (gainExp <= 0)
				{
					break;
				}

				result += (float)gainExp / (nowLevelMaxExp - lastLevelExp);

				backup.exp += gainExp;
				if (gainExp == needExp)
				{
					backup.lv++;
				}
				remainExp -= gainExp;
			}
			m_lbExpectedEXP.text = ((int)(result * 100)).ToString() + "%";
		}         
	}

	/// <summary>
	/// Applies the experience locally and plays the animation without any server request.
	/// </summary>
	void OnTutorialOK()
	{
		m_maidTargetBackup = m_targetMaid.m_maidNode.m_info.ToProtoBuff().FromProtoBuff<MaidInfo>();
		m_maidMaterials = m_maidList.GetMaidInfos();
		MaidInfo maid = m_targetMaid.m_maidNode.m_info;
		maid.AddExp(m_expectedExp);
		Singleton<MenuStrengthenAnim>.ins.Show(m_maidTargetBackup, m_maidMaterials, maid);
	}

	/// <summary>
	/// Besides validating, this captures the target backup and the material array. ConfirmOK and
	/// OnSoulUpgrade later use them for the animation, so this must run before either.
	/// </summary>
	bool CheckMaidStrengthen()
	{
		if (m_targetMaid.m_maidNode == null)
		{
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_StrengthenSelectTarget"), string.Empty, UIWidget.Pivot.Center, (Action)null, 0, E_ModalLayer.System);
			return false;
		}

		m_maidTargetBackup = m_targetMaid.m_maidNode.m_info.ToProtoBuff().FromProtoBuff<MaidInfo>();
		m_maidMaterials = m_maidList.GetMaidInfos();

		if (m_maidMaterials.Length < 1)
		{
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_StrengthenSelectMaterial"), string.Empty, UIWidget.Pivot.Center, (Action)null, 0, E_ModalLayer.System);
			return false;
		}

		return true;
	}

    void StartMaidStrengthen(E_MaidStrengthenType strengthenType)
    {
        if (!CheckMaidStrengthen())
            return;

        if (strengthenType == E_MaidStrengthenType.GENERAL)
        {
            // A general upgrade that uses any material above rarity 2 asks for confirmation first;
            // otherwise it goes straight on.
            if (Array.Exists(m_maidMaterials, x => x.CachedConf.rarity > 2))
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_StrengthenConfirm"), string.Empty,
                    b => OnGeneralStrengthenOK(b), UIWidget.Pivot.Center, 0, E_ModalLayer.System
                );
            }
            else
            {
                OnGeneralStrengthenOK(true);
            }
        }
        else if (strengthenType == E_MaidStrengthenType.ADVANCED)
        {
            AdvancedStrengthenConfirm(true);
        }
    }

	void OnMaidAdvancedStrengthen()
	{
		StartMaidStrengthen(E_MaidStrengthenType.ADVANCED);
	}
	void OnOK()
    {
		StartMaidStrengthen(E_MaidStrengthenType.GENERAL);
	}

	void AdvancedStrengthenConfirm(bool flag)
	{
		if (!flag)
			return;

		// Players below VIP level 1 only get an offer to open the store.
		if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv < 1)
		{
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_StrengthenVIP"), string.Empty,
                b => GotoShop(b), UIWidget.Pivot.Center, 0, E_ModalLayer.System
            );

			return;
		}

		VIPConfigure vipConf = StaticConfigure.ins.vipConfigures.Find((x) => { return x.Id == Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv; });

		if (vipConf != null)
		{
			// When the current VIP level does not allow advanced strengthening, the message names
			// the first configuration in list order that does allow it.
			if (vipConf.AdvancedStrengthen == 0)
			{
				VIPConfigure[] confs = StaticConfigure.ins.vipConfigures.FindAll((x) => { return x.AdvancedStrengthen == 1; });

                Singleton<MenuMessageBox>.ins.Show(String.Format(Localization.instance.Get("MAID_StrengthenVIP2"), confs[0].Id, GetVIPSEMultiplier(confs[0])), string.Empty,
                    b => GotoShop(b), UIWidget.Pivot.Center, 0, E_ModalLayer.System
                );
			}
			else
			{
				string prompt = string.Empty;
				// The rarity warning is put in front of the cost and multiplier prompt, so both
				// appear in one dialog.
				if (Array.Exists(m_maidMaterials, x => x.CachedConf.rarity > 2))
				{
					prompt += Localization.instance.Get("MAID_PromptAdvancedStrengthen0");
				}
				prompt += String.Format(Localization.instance.Get("MAID_PromptAdvancedStrengthen"), GetVIPSEMultiplier(vipConf), m_goldCost);
                Singleton<MenuMessageBox>.ins.Show(prompt, string.Empty,
                    b => OnAdcancedStrengthenOK(b), UIWidget.Pivot.Center, 0, E_ModalLayer.System
                );
			}
		}
	}

	void GotoShop(bool isGo) {
		
		if (isGo)
		{
            Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, null);
		}
	}

    string GetVIPSEMultiplier(VIPConfigure vipConfigure)
    {
        // Adds the configured multiplier divided by 100 to the percentage now shown in
        // m_lbExpectedEXP, read by dropping the label's last character. For example, 5000 and
        // "120%" give "170%". This relies on UpdateHintLabels having written the label in that
        // form.
        return Convert.ToInt32(vipConfigure.VIPSEMultiplier / 100) + Convert.ToInt32(m_lbExpectedEXP.text.Substring(0, m_lbExpectedEXP.text.Length - 1)) + "%";
    }

	void OnAdcancedStrengthenOK(bool flag)
	{
		if (!flag)
			return;

		ConfirmOK(E_MaidStrengthenType.ADVANCED);
	}

	void OnGeneralStrengthenOK(bool flag)
	{
		if (!flag)
			return;

		ConfirmOK(E_MaidStrengthenType.GENERAL);
	}

	void ConfirmOK(E_MaidStrengthenType strengthenType)
	{
		if (strengthenType == E_MaidStrengthenType.GENERAL)
		{
			// A general upgrade is paid in money; an advanced one is paid in gold.
			if (m_moneyCost > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money)
			{
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_StrengthenMoneyNotEnough"), string.Empty, UIWidget.Pivot.Center, (Action)null, 0, E_ModalLayer.System);
				return;
			}
		}
		else if (strengthenType == E_MaidStrengthenType.ADVANCED)
		{
			if (m_goldCost > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold)
			{
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_StrengthenMoneyNotEnough2"), string.Empty, UIWidget.Pivot.Center, (Action)null, 0, E_ModalLayer.System);
				return;
			}
		}

		long[] maidIDs = m_maidList.GetMaidIDs();
		// The IDs are boxed into a list of objects so they can be added to the JsonObject as the
		// "sacrificer" array.
		List<object> objs = new List<object>();
		for (int i = 0; i < maidIDs.Length; i ++)
		{
			objs.Add(maidIDs[i]);
		}

		// In local mode the whole result is simulated here. The consumed materials are removed
		// from the player's list, with i-- so the element that moves into the freed index is not
		// skipped.
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
		{
			PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
            for (int i = 0; i < player.maidList.Count; i++)
			{
				if (Array.Exists(maidIDs, x => { return x == player.maidList[i].id; }))
				{
					player.maidList.RemoveAt(i);
					i --;
				}
			}

			MaidInfo maid = m_targetMaid.m_maidNode.m_info;
			maid.AddExp(m_expectedExp);

			Singleton<MenuStrengthenAnim>.ins.Show(m_maidTargetBackup, m_maidMaterials, maid);

			// The target stays in its slot only while it can still be strengthened; otherwise the
			// slot is cleared.
			if (maid.CanStrengthen)
			{
			    m_targetMaid.SetMaidInfo(new MaidSelNode () { 
			        m_info = maid
			    });
			}
			else
			{
				m_targetMaid.SetMaidInfo(null);
			}

			m_maidList.SetMaids(null, 10);
			UpdateHintLabels();
		}
		else
		{
			JsonObject data = new JsonObject();
			data.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.id);
			data.Add("target", m_targetMaid.m_maidNode.m_info.id);
			data.Add("sacrificer", objs);
			int type = 0;
			// The server request encodes general as type 0 and advanced as type 1.
			if (strengthenType == E_MaidStrengthenType.GENERAL)
			{
				type = 0;
			}
			else if (strengthenType == E_MaidStrengthenType.ADVANCED)
			{
				type = 1;
			}
			data.Add("type", type);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.soulUpgrade", data, E_SignalType.OnPlayerChange, OnSoulUpgrade);
		}
	}

	void OnSoulUpgrade(JsonObject data)
	{
		// Stops here when the standard error handler reports a failed reply.
		if (data.StandardErrorHandler())
		{
			return;
		}

		// The target is looked up again from the player's maids, so the animation and slot use the
		// entry found there rather than the node's object.
		MaidInfo maid = Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find(x => x.id == m_targetMaid.m_maidNode.m_info.id);

		Singleton<MenuStrengthenAnim>.ins.Show(m_maidTargetBackup, m_maidMaterials, maid);
        // Plays voice line "_06" of one material picked at random, chosen among those with a
        // non-zero form and a configured voice.
        var selectCharVox = m_maidMaterials.FindAll((x) => { 
            return x.form != 0 && !string.IsNullOrEmpty(x.CachedConf.voice); 
        });
        if (selectCharVox.Length > 0)
        {
            int randValue = UnityEngine.Random.Range(0, selectCharVox.Length);
            MonoSingleton<AudioManager>.ins.PlayVOX(selectCharVox[randValue].CachedConf.voice + "_06", 0);
        }

		if (maid.CanStrengthen)
		{
            m_targetMaid.SetMaidInfo(new MaidSelNode () { 
				m_info = maid
			});
		}
		else
		{
			m_targetMaid.SetMaidInfo(null);
		}
		
		m_maidList.SetMaids(null, 10);
		UpdateHintLabels();
	}

	void OnBack()
	{
		// Closes a PVE battle result that is still open underneath before unloading this menu.
		if (Singleton<MenuBattleResultPVE>.ins.IsShown)
		{
			Singleton<MenuBattleResultPVE>.ins.m_menuCtrl.OnOK();
		}

		this.Unload();
	}

    void OnTargetClicked(GameObject go)
    {
        var maidInfo = go.GetComponent<UIMaidInfo>();

        // Clicking a filled target slot marks it as current for OnTargetRemove and shows its
        // remove control. Each filled material slot goes back to showing its contents. An empty
        // slot opens the selection instead.
        if (maidInfo.m_maidNode != null)
        {
			m_curMaidInfo = maidInfo;
            maidInfo.ShowRemove();
            foreach (UIMaidInfo item in m_maidList.m_maidInfoList)
            {
                if (item.m_maidNode != null)
                {
                    item.ShowContents();
                }
            }
        }
        else
        {
            OpenTargetSelection();
        }
    }

	void OpenTutorialTarget()
	{
		List<MaidSelNode> selections = new List<MaidSelNode>();
		// Tutorial selection made of three fixed maids that are not taken from the player's list.
		selections.Add(new MaidSelNode(){m_info = new MaidInfo(){id = 1, configid = 2013, lv = 1}});
		selections.Add(new MaidSelNode(){m_info = new MaidInfo(){id = 2, configid = 2006, lv = 1}});
		selections.Add(new MaidSelNode(){m_info = new MaidInfo(){id = 3, configid = 1019, lv = 1}});
		Singleton<MenuMaidSelection>.ins.Show(selections, 1, 0, 0, true, OnTutorialTargetSelected, false);
	}
	
	void OnTutorialTargetSelected(long[] maidIDs)
	{
		// Whatever was picked, the target is set to the same fixed tutorial maid with id 1.
		m_targetMaid.SetMaidInfo(new MaidSelNode() { m_info = new MaidInfo(){id = 1, configid = 2013, lv = 1}});
		UpdateHintLabels();
	}

    void OpenTargetSelection()
    {
        var player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        var selections = new List<MaidSelNode>();

        for (int i = 0; i < player.maidList.Count; i++)
        {
            var selection = new MaidSelNode();

            selection.m_info = player.maidList[i];
            int index = player.profile.GetPotIndexByMaidID(selection.m_info.id);
            
            // Exclusions are checked in order, so a maxed maid reports the level reason even when
            // it is also in an alchemy pot. Only a maid with neither exclusion can be pre-marked
            // as the current target.
            if (!selection.m_info.CanStrengthen)
            {
                selection.m_isExcluded = true;
                selection.m_reason = "MAID_ReasonLevelMax";
            }
            else if (index != -1 && player.pots[index].PotState == AlchemyPotState.Metallurge)
            {
                selection.m_isExcluded = true;
                selection.m_reason = "MAID_ReasonMetallurge";
            }
            else if (m_targetMaid.m_maidNode != null && m_targetMaid.m_maidNode.m_info.id == selection.m_info.id)
            {
                selection.m_isSelected = true;
            }

            selections.Add(selection);
        }

        // The limit of 1 makes this a single-choice selection.
        Singleton<MenuMaidSelection>.ins.Show(selections, 1, 0, 0, true, OnTargetSelected, false);
    }

    void OnTargetSelected(long[] maidIDs)
    {
        // An empty selection clears the target.
        if (maidIDs.Length < 1)
        {
            m_targetMaid.SetMaidInfo(null);
            return;
        }

        var maidSelected = Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find((x) => { return x.id == maidIDs[0]; });

        // Removes every material that shares the new target's config ID, in both the node list and
        // the visible slots. This matches the rule in OpenMaterialSelection that such maids cannot
        // be materials.
        for (int i = 0; i < m_maidList.m_maidNodeList.Count; i++)
        {
            var maidInList = m_maidList.m_maidNodeList[i];

            if (maidInList.m_info.configid == maidSelected.configid)
            {
                m_maidList.m_maidNodeList.RemoveAt(i);
                i--;
            }
        }
        foreach (var item in m_maidList.m_maidInfoList)
        {
            if (item.m_maidNode != null && item.m_maidNode.m_info.configid == maidSelected.configid)
            {
                item.SetMaidInfo(null);
            }
        }
        m_targetMaid.SetMaidInfo(new MaidSelNode() { m_info = maidSelected });
        UpdateHintLabels();
    }

    void OnTargetRemove(GameObject go)
    {
		// Uses the slot stored by the last OnTargetClicked or OnMaterialClicked.
		m_curMaidInfo.SetMaidInfo(null);
        UpdateHintLabels();
    }
    
    void OnMaterialClicked(GameObject go)
    {
        UIMaidInfo maidInfo = go.GetComponent<UIMaidInfo>();
        if (maidInfo.m_maidNode != null)
        {
			m_curMaidInfo = maidInfo;
            maidInfo.ShowRemove();
            foreach (var item in m_maidList.m_maidInfoList)
            {
                if (item != maidInfo && item.m_maidNode != null)
                {
                    item.ShowContents();
                }
            }
			if (m_targetMaid.m_maidNode != null)
			{
				m_targetMaid.ShowContents();
			}
        }
        else
        {
            // A target is required first, because OpenMaterialSelection reads the target's ID and
            // config ID.
            if (m_targetMaid.m_maidNode == null)
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_StrengthenSelectTarget"), string.Empty, UIWidget.Pivot.Center, (Action)null, 0, E_ModalLayer.System);
                return;
            }

            OpenMaterialSelection();
        }
    }

	void OpenTutorialMaterial()
	{
		List<MaidSelNode> selections = new List<MaidSelNode>();
		selections.Add(new MaidSelNode(){m_info = new MaidInfo(){id = 4, configid = 102, lv = 1}});
		Singleton<MenuMaidSelection>.ins.Show(selections, 10, 0, 0, true, OnTutorialMaterialSelected, false);
	}

	void OnTutorialMaterialSelected(long[] maidIDs)
	{
		m_maidList.SetMaids(new MaidInfo[1]{new MaidInfo(){id = 4, configid = 102, lv = 1}}, 10);
		UpdateHintLabels();
	}

    void OpenMaterialSelection()
    {
        var player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        var selections = new List<MaidSelNode>();

        // The entries SubArray(0, 4) gives are treated as the main team and those from SubArray(4,
        // 8) as the combo team, both for the normal and the tower formation.
        var mainTeam = player.profile.formation.SubArray(0, 4);
        var comboTeam = player.profile.formation.SubArray(4, 8);
        var towerMainTeam = player.profile.tower_formation.SubArray(0, 4);
        var towerComboTeam = player.profile.tower_formation.SubArray(4, 8);

        long[] ids = m_maidList.GetMaidIDs();

        for (int i = 0; i < player.maidList.Count; i++)
        {
            // The target itself is left out of the list entirely instead of being shown as
            // excluded.
            if (player.maidList[i].id == m_targetMaid.m_maidNode.m_info.id)
            {
                continue;
            }

            var selection = new MaidSelNode();

            selection.m_info = player.maidList[i];

            // The first matching reason wins, in this order: same config as the target, main team,
            // combo team, alchemy, tower main, tower combo, carriage. Only maids that pass every
            // check can show as already chosen.
            if (selection.m_info.configid == m_targetMaid.m_maidNode.m_info.configid)
            {
                selection.m_isExcluded = true;
                selection.m_reason = "MAID_ReasonStrengthenTarget";
            }
            else if (mainTeam.Exists((x) => {return x == selection.m_info.id; }))
            {
                selection.m_isExcluded = true;
                selection.m_reason = "MAID_ReasonInFront";
            }
            else if (comboTeam.Exists((x) => {return x == selection.m_info.id; }))
            {
                selection.m_isExcluded = true;
                selection.m_reason = "MAID_ReasonInCombo";
            }
			else if (player.profile.alchemyformation.Exists((x) => {return x == selection.m_info.id; }))
			{
				selection.m_isExcluded = true;
				selection.m_reason = "MAID_ReasonInAlchemy";
			}
            else if (towerMainTeam.Exists((x) => {return x == selection.m_info.id; }))
            {
                selection.m_isExcluded = true;
                selection.m_reason = "MAID_ReasonInTowerFront";
            }
            else if (towerComboTeam.Exists((x) => {return x == selection.m_info.id; }))
            {
                selection.m_isExcluded = true;
                selection.m_reason = "MAID_ReasonInTowerCombo";
            }else if (CarriageInfo.IsInCarriage(player, selection.m_info.id))
            {
                selection.m_isExcluded = true;
                selection.m_reason = "MAID_ReasonCarriage";
            }
            else if (ids.Exists((x) => {return x == selection.m_info.id;}))
            {
                selection.m_isSelected = true;
            }

            selections.Add(selection);
        }

        Singleton<MenuMaidSelection>.ins.Show(selections, 10, 0, 0, true, OnMaterialSelected, false);

    }

    void OnMaterialSelected(long[] maidIDs)
    {
        // The materials follow the order of the player's maid list, not the order in which they
        // were picked.
        m_maidList.SetMaids(Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.FindAll((x) => { return maidIDs.Exists((y) => { return x.id == y; }); }), 10);
        UpdateHintLabels();
    }
	
    void OnMaterialRemove(GameObject go)
    {
        foreach (var item in m_maidList.m_maidNodeList)
        {
            if (item.m_info.id == m_curMaidInfo.m_maidNode.m_info.id)
            {
                // Breaks right after removing, because continuing a foreach over a List that has
                // just changed throws.
                m_maidList.m_maidNodeList.Remove(item);
                break;
            }
        }
		m_curMaidInfo.SetMaidInfo(null);
        UpdateHintLabels();
    }
}
