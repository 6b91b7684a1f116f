/*
 * The player picks one target maid and some material maids, sees the coin cost, and sends a
 * soulGiven request to the server. Clicking an empty slot opens MenuMaidSelection, where maids
 * that do not qualify carry an exclusion reason. The selection callbacks fill the slots, and each
 * change ends in UpdateHintLabels, which rebuilds m_moneyCost. OnOK stores the target's pre-give
 * state and the materials so OnSoulGive can pass both to the animation when the reply arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMenuMaidGive : MenuRootController
{
	/// <summary>
	/// Cost per material, indexed by the target's rarity and then by the target's give count when
	/// that material is applied; rarities 0 and 1 cost nothing. Each row has six columns, so the
	/// give count used as the index must stay below 6. Example: rarity 5 at give count 2 with two
	/// materials costs 30000 + 40000 = 70000.
	/// </summary>
	private static int[][] sgMoneyCostTable = new int[][]
	{
		new int[6],
		new int[6],
		new int[]
		{
			2000,
			2000,
			2000,
			2000,
			2000,
			2000
		},
		new int[]
		{
			3000,
			6000,
			9000,
			9000,
			9000,
			9000
		},
		new int[]
		{
			4000,
			8000,
			12000,
			16000,
			16000,
			16000
		},
		new int[]
		{
			10000,
			20000,
			30000,
			40000,
			50000,
			50000
		},
		new int[]
		{
			15000,
			30000,
			45000,
			60000,
			75000,
			90000
		}
	};

	public UIMaidInfo m_targetMaid;

	public UIMaidList m_maidList;

	public UILabel m_lbMaidTotalCount;

	public UILabel m_lbMaidMatCount;

	public UILabel m_lbMaidMatCountLimit;

	public UILabel m_lbMoney;

	public UILabel m_lbMoneyCost;

	public UILabel m_lbRemainingGiveCount;

	/// <summary>
	/// This is the slot last clicked while it held a maid. The remove handlers act on it, so a
	/// remove must follow such a click.
	/// </summary>
	private UIMaidInfo m_curMaidInfo;

	private MaidInfo m_maidTargetBackup;

	private MaidInfo[] m_maidMaterials;

	/// <summary>
	/// Holds the total from the last UpdateHintLabels call and is zero when no target is set.
	/// </summary>
	private int m_moneyCost;

	public void Initialize()
	{
		this.m_maidList.SetMaids(null, 5);
		this.UpdateHintLabels();
		Singleton<TutorialManager>.ins.StartInClient(17);
	}

	/// <summary>
	/// Rebuilds the cost from zero on each call, so it matches the current target and material
	/// count.
	/// </summary>
	private void UpdateHintLabels()
	{
		this.m_lbMaidTotalCount.text = "[FFFFFF]" + Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count + "[-]/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxMaidCount;
		this.m_lbMoney.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money + "cc";
		this.m_moneyCost = 0;
		// Without a target no cost applies, and the material limit reads zero.
		if (this.m_targetMaid.m_maidNode == null)
		{
			this.m_lbMoneyCost.text = "0cc";
			this.m_lbMaidMatCountLimit.text = "[FFFFFF]" + this.m_maidList.m_maidNodeList.Count + "[-]/0";
			this.m_lbRemainingGiveCount.text = "0";
		}
		else
		{
			// Each material adds the table entry for the target's next give count, until the count
			// reaches the configured soulGivenCount. Example: rarity 4, give count 2,
			// soulGivenCount 4 and three materials cost 12000 + 16000 = 28000; the third material
			// adds 0.
			int soulGiveCount = this.m_targetMaid.m_maidNode.m_info.SoulGiveCount;
			for (int i = 0; i < this.m_maidList.m_maidNodeList.Count; i++)
			{
				if (soulGiveCount < this.m_targetMaid.m_maidNode.m_info.CachedConf.soulGivenCount)
				{
					this.m_moneyCost += UIMenuMaidGive.sgMoneyCostTable[this.m_targetMaid.m_maidNode.m_info.CachedConf.rarity][soulGiveCount];
					soulGiveCount++;
				}
			}
			// A cost above current money shows in red, and ConfirmOK refuses it.
			if (this.m_moneyCost > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money)
			{
				this.m_lbMoneyCost.text = "[ff0000]" + this.m_moneyCost + "[-]cc";
			}
			else
			{
				this.m_lbMoneyCost.text = this.m_moneyCost + "cc";
			}
			this.m_lbMaidMatCountLimit.text = "[FFFFFF]" + this.m_maidList.m_maidNodeList.Count + "[-]/" + this.m_targetMaid.m_maidNode.m_info.SoulGiveCountLeft;
			this.m_lbRemainingGiveCount.text = this.m_targetMaid.m_maidNode.m_info.SoulGiveCountLeft.ToString();
		}
	}

	private void OnOK()
	{
		if (this.m_targetMaid.m_maidNode == null)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_GiveSelectTarget"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return;
		}
		// Stored before the request so OnSoulGive can show the pre-give state next to the record
		// held after the reply.
		this.m_maidTargetBackup = this.m_targetMaid.m_maidNode.m_info.ToProtoBuff<MaidInfo>().FromProtoBuff<MaidInfo>();
		this.m_maidMaterials = this.m_maidList.GetMaidInfos();
		if (this.m_maidMaterials.Length < 1)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_GiveSelectMaterial"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return;
		}
		// Materials above level 1 need the player's confirmation, and answering false cancels.
		if (this.m_maidMaterials.Exists((MaidInfo x) => x.lv > 1))
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_GiveConfirm"), string.Empty, new Action<bool>(this.ConfirmOK), UIWidget.Pivot.Center, 0, E_ModalLayer.System);
		}
		else
		{
			this.ConfirmOK(true);
		}
	}

	private void ConfirmOK(bool flag)
	{
		if (!flag)
		{
			return;
		}
		// Uses the cost from the last label refresh, so it matches the selection shown.
		if (this.m_moneyCost > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_StrengthenMoneyNotEnough"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return;
		}
		long[] maidIDs = this.m_maidList.GetMaidIDs();
		// The IDs go into a List<object> so SimpleJson writes them as an array under sacrificer.
		List<object> list = new List<object>();
		for (int i = 0; i < maidIDs.Length; i++)
		{
			list.Add(maidIDs[i]);
		}
		// In the Local connection state nothing is sent.
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
		{
			return;
		}
		SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
		jsonObject.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.id);
		jsonObject.Add("target", this.m_targetMaid.m_maidNode.m_info.id);
		jsonObject.Add("sacrificer", list);
		MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.soulGiven", jsonObject, E_SignalType.OnPlayerChange, new Action<SimpleJson.JsonObject>(this.OnSoulGive));
	}

	private void OnSoulGive(SimpleJson.JsonObject data)
	{
		// A true result from the error handler ends handling here.
		if (data.StandardErrorHandler(null))
		{
			return;
		}
		// Finds the target again by id so the animation and the slot use the record held after the
		// reply.
		MaidInfo maidInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find((MaidInfo x) => x.id == this.m_targetMaid.m_maidNode.m_info.id);
		Singleton<MenuSoulGiveAnim>.ins.Show(this.m_maidTargetBackup, this.m_maidMaterials, maidInfo);
		// A target that can no longer receive gives is cleared from its slot.
		if (maidInfo.CanSoulGiven)
		{
			this.m_targetMaid.SetMaidInfo(new MaidSelNode
			{
				m_info = maidInfo
			});
		}
		else
		{
			this.m_targetMaid.SetMaidInfo(null);
		}
		this.m_maidList.SetMaids(null, 5);
		this.UpdateHintLabels();
	}

	private void OnBack()
	{
		this.Unload();
	}

	private void OnTargetClicked(GameObject go)
	{
		UIMaidInfo component = go.GetComponent<UIMaidInfo>();
		if (component.m_maidNode != null)
		{
			this.m_curMaidInfo = component;
			component.ShowRemove();
			// Filled material slots go back to showing their contents; the return inside the using
			// exits after the enumerator is disposed.
			using (List<UIMaidInfo>.Enumerator enumerator = this.m_maidList.m_maidInfoList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					UIMaidInfo current = enumerator.Current;
					if (current.m_maidNode != null)
					{
						current.ShowContents();
					}
				}
				return;
			}
		}
		PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		List<MaidSelNode> list = new List<MaidSelNode>();
		for (int i = 0; i < localPlayer.maidList.Count; i++)
		{
			MaidSelNode maidSelNode = new MaidSelNode();
			maidSelNode.m_info = localPlayer.maidList[i];
			// Returns -1 when the maid is in no pot, which skips the pot check below.
			int potIndexByMaidID = localPlayer.profile.GetPotIndexByMaidID(maidSelNode.m_info.id);
			// Only the first reason that applies is recorded: rarity below 2, no gives left,
			// CanSoulGiven false, then a pot in Metallurge state.
			if (maidSelNode.m_info.CachedConf.rarity < 2)
			{
				maidSelNode.m_isExcluded = true;
				maidSelNode.m_reason = "MAID_ReasonRarity2";
			}
			else if (maidSelNode.m_info.SoulGiveCountLeft < 1)
			{
				maidSelNode.m_isExcluded = true;
				maidSelNode.m_reason = "MAID_ReasonGiveMax";
			}
			else if (!maidSelNode.m_info.CanSoulGiven)
			{
				maidSelNode.m_isExcluded = true;
				maidSelNode.m_reason = "MAID_ReasonLevelNotEnough";
			}
			else if (potIndexByMaidID != -1 && localPlayer.pots[potIndexByMaidID].PotState == AlchemyPotState.Metallurge)
			{
				maidSelNode.m_isExcluded = true;
				maidSelNode.m_reason = "MAID_ReasonMetallurge";
			}
			else if (this.m_targetMaid.m_maidNode != null && this.m_targetMaid.m_maidNode.m_info.id == maidSelNode.m_info.id)
			{
				maidSelNode.m_isSelected = true;
			}
			list.Add(maidSelNode);
		}
		Singleton<MenuMaidSelection>.ins.Show(list, 1, 0, 0, true, new Action<long[]>(this.OnTargetSelected), false);
	}

	private void OnTargetSelected(long[] maidIDs)
	{
		if (maidIDs.Length < 1)
		{
			this.m_targetMaid.SetMaidInfo(null);
			return;
		}
		MaidInfo maidInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find((MaidInfo x) => x.id == maidIDs[0]);
		// Drops material nodes with another configid, or the node that is the new target itself;
		// i-- keeps the element shifted into index i from being skipped.
		for (int i = 0; i < this.m_maidList.m_maidNodeList.Count; i++)
		{
			MaidSelNode maidSelNode = this.m_maidList.m_maidNodeList[i];
			if (maidSelNode.m_info.configid != maidInfo.configid || maidSelNode.m_info.id == maidInfo.id)
			{
				this.m_maidList.m_maidNodeList.RemoveAt(i);
				i--;
			}
		}
		foreach (UIMaidInfo current in this.m_maidList.m_maidInfoList)
		{
			if (current.m_maidNode != null)
			{
				if (current.m_maidNode.m_info.configid != maidInfo.configid || current.m_maidNode.m_info.id == maidInfo.id)
				{
					current.SetMaidInfo(null);
				}
			}
		}
		this.m_targetMaid.SetMaidInfo(new MaidSelNode
		{
			m_info = maidInfo
		});
		this.UpdateHintLabels();
	}

	private void OnTargetRemove(GameObject go)
	{
		this.m_curMaidInfo.SetMaidInfo(null);
		this.UpdateHintLabels();
	}

	/// <summary>
	/// An empty material slot needs a target before the selection opens.
	/// </summary>
	private void OnMaterialClicked(GameObject go)
	{
		UIMaidInfo component = go.GetComponent<UIMaidInfo>();
		if (component.m_maidNode != null)
		{
			this.m_curMaidInfo = component;
			component.ShowRemove();
			foreach (UIMaidInfo current in this.m_maidList.m_maidInfoList)
			{
				if (current != component)
				{
					if (current.m_maidNode != null)
					{
						current.ShowContents();
					}
				}
			}
			if (this.m_targetMaid.m_maidNode != null)
			{
				this.m_targetMaid.ShowContents();
			}
		}
		else
		{
			if (this.m_targetMaid.m_maidNode == null)
			{
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_GiveSelectTarget"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
				return;
			}
			PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
			List<MaidSelNode> list = new List<MaidSelNode>();
			// Each formation is split at index 4 into a front part and a combo part, and each part
			// has its own reason.
			long[] front = localPlayer.profile.formation.SubArray(0, 4);
			long[] combo = localPlayer.profile.formation.SubArray(4, 8);
			long[] first = localPlayer.profile.tower_formation.SubArray(0, 4);
			long[] combo2 = localPlayer.profile.tower_formation.SubArray(4, 8);
			long[] maidIDs = this.m_maidList.GetMaidIDs();
			for (int i = 0; i < localPlayer.maidList.Count; i++)
			{
				if (localPlayer.maidList[i].id != this.m_targetMaid.m_maidNode.m_info.id)
				{
					MaidSelNode maidSelNode = new MaidSelNode();
					maidSelNode.m_info = localPlayer.maidList[i];
					// The first match wins. SoulGive-type maids must share the target's rarity,
					// and its nature unless theirs is All. Other types must share its configid.
					// Maids in a formation or a carriage come next, and materials already chosen
					// come preselected.
					if (maidSelNode.m_info.CachedConf.Type == E_MaidType.SoulGive && maidSelNode.m_info.CachedConf.Nature != E_MaidNature.All && maidSelNode.m_info.CachedConf.Nature != this.m_targetMaid.m_maidNode.m_info.CachedConf.Nature)
					{
						maidSelNode.m_isExcluded = true;
						maidSelNode.m_reason = "MAID_ReasonNatureNotMatch";
					}
					else if (maidSelNode.m_info.CachedConf.Type == E_MaidType.SoulGive && maidSelNode.m_info.CachedConf.rarity != this.m_targetMaid.m_maidNode.m_info.CachedConf.rarity)
					{
						maidSelNode.m_isExcluded = true;
						maidSelNode.m_reason = "MAID_ReasonRarityNotMatch";
					}
					else if (maidSelNode.m_info.CachedConf.Type != E_MaidType.SoulGive && maidSelNode.m_info.configid != this.m_targetMaid.m_maidNode.m_info.configid)
					{
						maidSelNode.m_isExcluded = true;
						maidSelNode.m_reason = "MAID_ReasonGiveTarget";
					}
					else if (front.Exists(maidSelNode.m_info.id))
					{
						maidSelNode.m_isExcluded = true;
						maidSelNode.m_reason = "MAID_ReasonInFront";
					}
					else if (combo.Exists(maidSelNode.m_info.id))
					{
						maidSelNode.m_isExcluded = true;
						maidSelNode.m_reason = "MAID_ReasonInCombo";
					}
					else if (localPlayer.profile.alchemyformation.Exists(maidSelNode.m_info.id))
					{
						maidSelNode.m_isExcluded = true;
						maidSelNode.m_reason = "MAID_ReasonInAlchemy";
					}
					else if (first.Exists(maidSelNode.m_info.id))
					{
						maidSelNode.m_isExcluded = true;
						maidSelNode.m_reason = "MAID_ReasonInTowerFront";
					}
					else if (combo2.Exists(maidSelNode.m_info.id))
					{
						maidSelNode.m_isExcluded = true;
						maidSelNode.m_reason = "MAID_ReasonInTowerCombo";
					}
					else if (CarriageInfo.IsInCarriage(localPlayer, maidSelNode.m_info.id))
					{
						maidSelNode.m_isExcluded = true;
						maidSelNode.m_reason = "MAID_ReasonCarriage";
					}
					else if (maidIDs.Exists(maidSelNode.m_info.id))
					{
						maidSelNode.m_isSelected = true;
					}
					list.Add(maidSelNode);
				}
			}
			Singleton<MenuMaidSelection>.ins.Show(list, this.m_targetMaid.m_maidNode.m_info.SoulGiveCountLeft, 0, 0, true, new Action<long[]>(this.OnMaterialSelected), false);
		}
	}

	/// <summary>
	/// Keeps the player's maids whose IDs were picked, in the order of the player's maid list.
	/// </summary>
	private void OnMaterialSelected(long[] maidIDs)
	{
		this.m_maidList.SetMaids(Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.FindAll((MaidInfo x) => maidIDs.Exists(x.id)), 5);
		this.UpdateHintLabels();
	}

	private void OnMaterialRemove(GameObject go)
	{
		// Breaks right after Remove, because continuing a foreach over the changed list would
		// throw.
		foreach (MaidSelNode current in this.m_maidList.m_maidNodeList)
		{
			if (current.m_info.id == this.m_curMaidInfo.m_maidNode.m_info.id)
			{
				this.m_maidList.m_maidNodeList.Remove(current);
				break;
			}
		}
		this.m_curMaidInfo.SetMaidInfo(null);
		this.UpdateHintLabels();
	}
}
