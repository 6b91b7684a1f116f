/*
 * Drives a screen that either sells maids or dedicates them, depending on the mode passed to
 * Initialize, which must run first because every later step branches on that mode. The player
 * fills a slot list through the shared maid selection menu, and the list always has at least four
 * slots, padded with nulls. Labels show owned and selected counts, current money and the cost or
 * gain for the mode. Confirming records the currency held before the request, then sends one
 * server request. The response handler shows the difference, clears the list and refreshes the
 * labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMenuMaidSell : MenuRootController
{
	public UIMenuMaidSell() : base()
	{
	}

	/// <summary>
	/// Resets the list to four empty slots so a fresh screen shows placeholders rather than
	/// leftover picks.
	/// </summary>
	public void Initialize(E_MaidDisintegrateType type)
	{
		this.curDisintegrateType = type;
		this.m_maidList.SetNodes(new MaidSellNode[4]);
		this.UpdateHintLabels();
	}

	/// <summary>
	/// Builds the dedication table key from rarity, adding "s" when isBornHuman is 1: rarity 3 born
	/// human gives "3s", otherwise "3". The result is whatever Find returns for that key.
	/// </summary>
	private MaidDedication GetMaidDedicationInfo(MaidConfigure config)
	{
		int rarity = config.rarity;
		bool isSoul = config.isBornHuman == 1;
		string maidDedicationID = rarity + ((!isSoul) ? string.Empty : "s");
		return StaticConfigureExtension.Find<MaidDedication>(StaticConfigure.ins.maidDedication, (MaidDedication x) => x.id == maidDedicationID);
	}

	/// <summary>
	/// In Sell mode only the highlighted node's sdGain is shown. In Dedication mode the costmoney
	/// of every filled slot is summed. Any other mode shows 0.
	/// </summary>
	public void UpdateCurMaidCost()
	{
		if (this.curDisintegrateType == E_MaidDisintegrateType.Sell)
		{
			if (this.m_curMaidNode == null)
			{
				this.m_lbMoneyCurrent.text = "0cc";
			}
			else
			{
				this.m_lbMoneyCurrent.text = this.m_curMaidNode.m_info.CachedConf.sdGain.ToString() + "cc";
			}
		}
		else if (this.curDisintegrateType == E_MaidDisintegrateType.Dedication)
		{
			int num = 0;
			foreach (MaidSelNode maidSelNode in this.m_maidList.m_nodes)
			{
				// Null entries are padding slots and add nothing.
				if (maidSelNode != null)
				{
					num += this.GetMaidDedicationInfo(maidSelNode.m_info.CachedConf).costmoney;
				}
			}
			this.m_lbMoneyCurrent.text = num.ToString() + "cc";
		}
		else
		{
			this.m_lbMoneyCurrent.text = "0cc";
		}
	}

	private void UpdateHintLabels()
	{
		// Owned count in white markup over the cap, for example "[FFFFFF]12[-]/50".
		this.m_lbMaidTotalCount.text = "[FFFFFF]" + Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count.ToString() + "[-]/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxMaidCount;
		this.m_lbMaidMatCount.text = this.m_maidList.GetMaidIDs().Length.ToString();
		this.m_lbMoney.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money.ToString() + "cc";
		this.UpdateCurMaidCost();
		// Total is the sum of sdGain with "cc" in Sell mode, or the sum of maxSoulCrystal with no
		// suffix otherwise: sdGain 100 and 250 give "350cc".
		int num = 0;
		foreach (MaidSellNode maidSellNode in this.m_maidList.m_nodes)
		{
			if (maidSellNode != null)
			{
				if (this.curDisintegrateType == E_MaidDisintegrateType.Sell)
				{
					num += maidSellNode.m_info.CachedConf.sdGain;
				}
				else
				{
					num += this.GetMaidDedicationInfo(maidSellNode.m_info.CachedConf).maxSoulCrystal;
				}
			}
		}
		this.m_lbMoneyTotal.text = num.ToString() + ((this.curDisintegrateType != E_MaidDisintegrateType.Sell) ? string.Empty : "cc");
	}

	/// <summary>
	/// With nothing selected, a mode-specific hint is shown. If any selected maid has rarity 3 or
	/// higher, a confirmation box calls ConfirmOK with the answer. Otherwise ConfirmOK runs at once
	/// with true.
	/// </summary>
	private void OnOK()
	{
		MaidInfo[] maidInfos = this.m_maidList.GetMaidInfos();
		if (maidInfos.Length < 1)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get((this.curDisintegrateType != E_MaidDisintegrateType.Sell) ? "MAID_DedicationSelectTarget" : "MAID_DismissSelectTarget"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
		}
		else if (StaticConfigureExtension.Exists<MaidInfo>(maidInfos, (MaidInfo x) => x.CachedConf.rarity >= 3))
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get((this.curDisintegrateType != E_MaidDisintegrateType.Sell) ? "MAID_DedicationConfirm" : "MAID_DismissConfirm"), string.Empty, new Action<bool>(this.ConfirmOK), UIWidget.Pivot.Center, 0, E_ModalLayer.System);
		}
		else
		{
			this.ConfirmOK(true);
		}
	}

	private void ConfirmOK(bool flag)
	{
		// False means the player declined the confirmation.
		if (!flag)
		{
			return;
		}
		long[] maidIDs = this.m_maidList.GetMaidIDs();
		List<object> list = new List<object>();
		// IDs are copied into an object list for the JSON "target" field.
		for (int i = 0; i < maidIDs.Length; i++)
		{
			list.Add(maidIDs[i]);
		}
		if (this.curDisintegrateType == E_MaidDisintegrateType.Sell)
		{
			// The snapshot taken before the request is what OnSoulSold subtracts from to report
			// the gain.
			this.m_moneyBefore = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money;
		}
		else if (this.curDisintegrateType == E_MaidDisintegrateType.Dedication)
		{
			ItemInfo itemInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer.itemList.Find((ItemInfo x) => x.configid == 401);
			this.m_moneyBefore = ((itemInfo == null) ? 0 : itemInfo.amount);
		}
		// In local connection state the snapshot is still taken, but no request is sent.
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
		{
			return;
		}
		SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
		jsonObject.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.id);
		jsonObject.Add("target", list);
		if (this.curDisintegrateType == E_MaidDisintegrateType.Sell)
		{
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.soulSold", jsonObject, E_SignalType.OnPlayerChange, new Action<SimpleJson.JsonObject>(this.OnSoulSold));
		}
		else if (this.curDisintegrateType == E_MaidDisintegrateType.Dedication)
		{
			// Both modes share OnSoulSold as the response handler, which branches on the mode
			// again.
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.maidDedicate", jsonObject, E_SignalType.OnPlayerChange, new Action<SimpleJson.JsonObject>(this.OnSoulSold));
		}
	}

	private void OnSoulSold(SimpleJson.JsonObject data)
	{
		// Stops when the standard handler reports an error; the list and labels are then left
		// unchanged.
		if (ErrorCodeExtension.StandardErrorHandler(data, null))
		{
			return;
		}
		if (this.curDisintegrateType == E_MaidDisintegrateType.Sell)
		{
			// Gain is after minus before, clamped at 0: 1000 before and 1350 after shows 350.
			int num = Mathf.Max(0, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money - this.m_moneyBefore);
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("BTL_YouGot") + "\n" + string.Format(Localization.instance.Get("QUEST_GetCoin"), num), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
		}
		else if (this.curDisintegrateType == E_MaidDisintegrateType.Dedication)
		{
			// Dedication measures the amount of item config 401 instead of money, matching the
			// snapshot taken in ConfirmOK.
			ItemInfo itemInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer.itemList.Find((ItemInfo x) => x.configid == 401);
			int num2 = (itemInfo == null) ? 0 : itemInfo.amount;
			int num = Mathf.Max(0, num2 - this.m_moneyBefore);
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("BTL_YouGot") + "\n" + string.Format(Localization.instance.Get("MAID_QUEST_GetSoulCrystal"), num), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
		}
		// Clears back to four empty slots after a successful request.
		this.m_maidList.SetNodes(new MaidSellNode[4]);
		this.UpdateHintLabels();
	}

	private void OnBack()
	{
		this.Unload();
	}

	private void OnMaidClicked(GameObject go)
	{
		// A filled slot moves the highlight to that node, and clicking the highlighted node again
		// keeps it. An empty slot opens the selection menu instead.
		UIMaidSellNode component = go.GetComponent<UIMaidSellNode>();
		if (component.m_node != null)
		{
			if (this.m_curMaidNode == null)
			{
				this.m_curMaidNode = component.m_node;
				this.m_curMaidNode.m_isSelected = true;
			}
			else if (this.m_curMaidNode.m_id != component.m_node.m_id)
			{
				this.m_curMaidNode.m_isSelected = false;
				this.m_curMaidNode = component.m_node;
				this.m_curMaidNode.m_isSelected = true;
			}
			this.m_maidList.UpdateList();
		}
		else
		{
			PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
			List<MaidSelNode> list = new List<MaidSelNode>();
			// Both formation arrays are split at index 4 into the groups checked below as front
			// and combo.
			long[] array = StaticConfigureExtension.SubArray<long>(localPlayer.profile.formation, 0, 4);
			long[] array2 = StaticConfigureExtension.SubArray<long>(localPlayer.profile.formation, 4, 8);
			long[] array3 = StaticConfigureExtension.SubArray<long>(localPlayer.profile.tower_formation, 0, 4);
			long[] array4 = StaticConfigureExtension.SubArray<long>(localPlayer.profile.tower_formation, 4, 8);
			for (int i = 0; i < localPlayer.maidList.Count; i++)
			{
				MaidSelNode maidSelNode = new MaidSelNode();
				maidSelNode.m_info = localPlayer.maidList[i];
				// Checks run in order and the first match sets the only reason shown. A maid that
				// can't be sold and is also in the front row shows just the sell reason. Maids
				// already in the list and not excluded are marked selected.
				if (this.curDisintegrateType == E_MaidDisintegrateType.Sell && maidSelNode.m_info.CachedConf.canSoulDismiss == 0)
				{
					maidSelNode.m_isExcluded = true;
					maidSelNode.m_reason = "MAID_ReasonCannotSell";
				}
				else if (this.curDisintegrateType == E_MaidDisintegrateType.Dedication && maidSelNode.m_info.CachedConf.canSoulSacrifice == 0)
				{
					maidSelNode.m_isExcluded = true;
					maidSelNode.m_reason = "MAID_ReasonCannotDedication";
				}
				else if (StaticConfigureExtension.Exists<long>(array, maidSelNode.m_info.id))
				{
					maidSelNode.m_isExcluded = true;
					maidSelNode.m_reason = "MAID_ReasonInFront";
				}
				else if (StaticConfigureExtension.Exists<long>(array2, maidSelNode.m_info.id))
				{
					maidSelNode.m_isExcluded = true;
					maidSelNode.m_reason = "MAID_ReasonInCombo";
				}
				else if (StaticConfigureExtension.Exists<long>(localPlayer.profile.alchemyformation, maidSelNode.m_info.id))
				{
					maidSelNode.m_isExcluded = true;
					maidSelNode.m_reason = "MAID_ReasonInAlchemy";
				}
				else if (StaticConfigureExtension.Exists<long>(array3, maidSelNode.m_info.id))
				{
					maidSelNode.m_isExcluded = true;
					maidSelNode.m_reason = "MAID_ReasonInTowerFront";
				}
				else if (StaticConfigureExtension.Exists<long>(array4, maidSelNode.m_info.id))
				{
					maidSelNode.m_isExcluded = true;
					maidSelNode.m_reason = "MAID_ReasonInTowerCombo";
				}
				else if (CarriageInfo.IsInCarriage(localPlayer, maidSelNode.m_info.id))
				{
					maidSelNode.m_isExcluded = true;
					maidSelNode.m_reason = "MAID_ReasonCarriage";
				}
				else if (StaticConfigureExtension.Exists<MaidSelNode>(this.m_maidList.m_nodes, (MaidSelNode x) => x != null && x.m_info.id == maidSelNode.m_info.id))
				{
					maidSelNode.m_isSelected = true;
				}
				list.Add(maidSelNode);
			}
			// OnMaidSelected receives the IDs chosen there.
			Singleton<MenuMaidSelection>.ins.Show(list, 1000, 0, 0, true, new Action<long[]>(this.OnMaidSelected), false);
		}
		this.UpdateCurMaidCost();
	}

	private void OnMaidSelected(long[] maidIDs)
	{
		// Kept maids follow the order of the owned maid list, not the order of the IDs passed in.
		List<MaidInfo> list = Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.FindAll((MaidInfo x) => StaticConfigureExtension.Exists<long>(maidIDs, x.id));
		// Length is at least four: two picks give two filled slots and two nulls, and six picks
		// give six slots.
		MaidSellNode[] array = new MaidSellNode[Mathf.Max(list.Count, 4)];
		for (int i = 0; i < array.Length; i++)
		{
			if (i >= list.Count)
			{
				break;
			}
			MaidInfo info = list[i];
			array[i] = new MaidSellNode
			{
				m_id = (int)info.id,
				m_info = info
			};
		}
		this.m_maidList.SetNodes(array);
		this.m_maidList.JumpToIndex(0);
		this.UpdateHintLabels();
	}

	private void OnMaidRemove(GameObject go)
	{
		// Does nothing when no node is highlighted.
		if (this.m_curMaidNode == null)
		{
			return;
		}
		// The node is flagged excluded rather than taken out of the array, then the highlight is
		// cleared.
		this.m_curMaidNode.m_isExcluded = true;
		this.m_curMaidNode = null;
		this.m_maidList.UpdateList();
		this.UpdateHintLabels();
	}

	private void OnEnterMaidDedicationPanel()
	{
		// Switching panels shows the other menu, then unloads this one; it is skipped when the
		// target is already shown.
		if (Singleton<MenuMaidDedication>.ins.IsShown)
		{
			return;
		}
		Singleton<MenuMaidDedication>.ins.Show();
		Singleton<MenuMaidSell>.ins.Unload();
	}

	private void OnEnterMaidSellPanel()
	{
		if (Singleton<MenuMaidSell>.ins.IsShown)
		{
			return;
		}
		Singleton<MenuMaidSell>.ins.Show();
		Singleton<MenuMaidDedication>.ins.Unload();
	}

	public UIMaidSellList m_maidList;

	public UILabel m_lbMaidTotalCount;

	public UILabel m_lbMaidMatCount;

	public UILabel m_lbMoney;

	public UILabel m_lbMoneyCurrent;

	public UILabel m_lbMoneyTotal;

	/// <summary>
	/// The highlighted slot node, or null when none is highlighted.
	/// </summary>
	private MaidSelNode m_curMaidNode;

	/// <summary>
	/// Money in Sell mode or the item 401 amount in Dedication mode, set just before the request.
	/// </summary>
	private int m_moneyBefore;

	/// <summary>
	/// Set by Initialize; it selects pricing, labels, exclusion reasons and the server route.
	/// </summary>
	private E_MaidDisintegrateType curDisintegrateType;
}
