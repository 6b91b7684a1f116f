/*
 * Drives a maid-picking menu. Initialize sorts the given nodes by the saved sort key, hands them
 * to the list, records the initial selection and works out which unselected nodes are blocked.
 * Clicks go through SetSelection, which toggles selection within the count and CP caps and then
 * recomputes the blocking flags in UpdateCPDisplay. Form changes build up in m_formDiffList while
 * the menu is open and are sent in one request when it closes through OK or Back. The chosen sort
 * comes from a popup and is stored in PlayerPrefs under "MAID_SORT".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
//
// UIMenuMaidSelection

public class UIMenuMaidSelection : MenuRootController
{
	public UIMaidSelList		m_list;

	public UILabel				m_lbSort;

	public UIMaidDetails		m_maidDetails;

	public UILabel				m_lbSelected;

	public UILabel				m_lbSelectMax;

	public UILabel				m_lbCP;

	public UIAnimController		m_fadeInAnim;

	public UIAnimController		m_fadeOutAnim;

	public Transform			m_transBtnStrengthen;

	/// <summary>
	/// When false, an unselected maid whose configid matches any selected maid is marked overflow
	/// with the same-maids reason.
	/// </summary>
	private bool				m_canHaveSameMaids = true;

	/// <summary>
	/// In multi-select mode, a deselect is refused once the selected count is at or below this
	/// value.
	/// </summary>
	private int					m_minSelectionCount;

	private int					m_maxSelectionCount;

	/// <summary>
	/// CP already used outside this list; GetSelectedCP starts its sum from it.
	/// </summary>
	private int					m_reservedMaidCP;

	/// <summary>
	/// CP cap. Zero or less turns off every CP check and leaves the CP label untouched.
	/// </summary>
	private int					m_maxMaidCP;

	private Action<long[]>		m_onOK;

	/// <summary>
	/// IDs selected when Initialize ran; OnBack passes these to m_onOK after form changes.
	/// </summary>
	private long[]				m_initialSelections;

	/// <summary>
	/// Sort keys offered by the popup; each one is also a localization key and a case label in
	/// DoSort.
	/// </summary>
	private static string[] s_sortStrings =
	{
		"MAID_SortByGroup",
		"MAID_SortByGotcha",
		"MAID_SortByGotchaDesc",
		"MAID_SortByRarityDesc",
		"MAID_SortByRarityAsc",
		"MAID_SortByCPDesc",
		"MAID_SortByCPAsc",
		"MAID_SortByLevelDesc",
		"MAID_SortByLevelAsc",
		"MAID_SortByATKDesc",
		"MAID_SortByATKAsc",
		"MAID_SortByDEFDesc",
		"MAID_SortByDEFAsc",
		"MAID_SortByHPDesc",
		"MAID_SortByHPAsc",
		"MAID_SortByALCDesc",
		"MAID_SortByALCAsc",
		"MAID_SortByElement"
	};

	/// <summary>
	/// Holds one entry per maid whose form was changed here, matched by maidID. ProcessFormDiffList
	/// drops entries that ended back at their starting form.
	/// </summary>
	private List<MaidFormDiff> m_formDiffList = new List<MaidFormDiff>();

	/// <summary>
	/// formBefore keeps the form seen at the first change, so later changes only overwrite
	/// formAfter.
	/// </summary>
	public class MaidFormDiff
	{
		public long		maidID;
		public int		formBefore;
		public int		formAfter;
	}

	public void Initialize(
		List<MaidSelNode> maids,
		int maxSelectionCount,
		int reservedCP,
		int maxCP,
		bool canHaveSameMaids,
		Action<long[]> onOK)
	{
		// Counts of 1000 or more are clamped to 1000, which is treated as unlimited: the "/max"
		// label is left empty.
		m_maxSelectionCount = Mathf.Min(maxSelectionCount, 1000);
		m_reservedMaidCP = reservedCP;
		m_maxMaidCP = maxCP;
		m_canHaveSameMaids = canHaveSameMaids;
		MaidSelNode[] nodeArr = maids.ToArray();

		// Each node's m_id is copied from its maid's id, narrowed to int.
		foreach (var node in nodeArr)
			node.m_id = (int)node.m_info.id;

		// Restores the last chosen sort, defaulting to level descending. Sorting happens before
		// SetNodes, so the list is built in sorted order.
		string sort = PlayerPrefs.GetString("MAID_SORT", "MAID_SortByLevelDesc");
		DoSort(nodeArr, sort);

		m_list.SetNodes(nodeArr);

		m_lbSort.text = Localization.instance.Get(sort);

		m_onOK = onOK;

		// m_list must already hold the nodes here, because the overflow pass walks m_list.m_nodes.
		UpdateCPDisplay();

		// The details panel starts on the first node after sorting, so nodeArr[0] needs at least
		// one maid in the list.
		m_maidDetails.SetMaid(nodeArr[0]);

		// Captures the preselected IDs before any click can change m_isSelected.
		var maidInfos = nodeArr.FindAll(x => x.m_isSelected);
		m_initialSelections = new long[maidInfos.Length];

		for (int i = 0; i < maidInfos.Length; i++)
			m_initialSelections[i] = maidInfos[i].m_info.id;

		m_lbSelected.text = nodeArr.FindAll(x => x.m_isSelected).Length.ToString();
		// For example, a max of 5 shows "/5", and a clamped 1000 shows nothing.
		m_lbSelectMax.text = m_maxSelectionCount < 1000 ? ("/" + m_maxSelectionCount) : string.Empty;
	}

	/// <summary>
	/// Returns m_reservedMaidCP plus the carriagePoint of every selected node; for example,
	/// reserved 10 with selected maids of 4 and 6 gives 20.
	/// </summary>
	int GetSelectedCP()
	{
		int reserved = m_reservedMaidCP;
		var maidInfos = m_list.m_nodes.FindAll(x => x.m_isSelected);

		foreach (var maidInfo in maidInfos)
		{
			reserved += maidInfo.m_info.CachedConf.carriagePoint;
		}

		return reserved;
	}

	/// <summary>
	/// Recomputes the blocking flags for unselected, non-excluded nodes. It checks in order whether
	/// the count cap is reached, whether carriagePoint exceeds the remaining CP, and whether the
	/// configid is a duplicate; the first match sets m_reason. Excluded and selected nodes keep
	/// their flags.
	/// </summary>
	void UpdateCPDisplay()
	{
		// Stays 0 when there is no CP cap, and the CP test below is then skipped, so this value is
		// never compared.
		int leftCP = 0;

		if (m_maxMaidCP > 0)
		{
			int reserved = GetSelectedCP();

			// For example, a max of 30 with 22 reserved leaves 8: a maid with carriagePoint 9 is
			// blocked, while one with 8 is not.
			leftCP = m_maxMaidCP - reserved;

			m_lbCP.enabled = true;
			m_lbCP.text = String.Concat("CP: ", reserved, "/", m_maxMaidCP);
		}

		// Single-select lists (a max of 1 or less) never block on count, because a pick there
		// replaces the current choice.
		bool max = m_maxSelectionCount > 1 && !(m_list.m_nodes.FindAll(x => x.m_isSelected).Length < m_maxSelectionCount);
		var selectMaids = m_list.m_nodes.FindAll(x => x.m_isSelected);
		foreach (var maidNode in m_list.m_nodes)
		{
			if (maidNode.m_isExcluded)
				continue;

			if (maidNode.m_isSelected)
				continue;

			if (max)
			{
				maidNode.m_isOverflow = true;
				maidNode.m_reason = "MAID_ReasonCount";
			}
			else if (m_maxMaidCP > 0 && maidNode.m_info.CachedConf.carriagePoint > leftCP)
			{
				maidNode.m_isOverflow = true;
				maidNode.m_reason = "MAID_ReasonCP";
			}
			else if (m_canHaveSameMaids == false && selectMaids.Exists(x => x.m_info.configid == maidNode.m_info.configid))
			{
				maidNode.m_isOverflow = true;
				maidNode.m_reason = "MAID_ReasonSameMaids";
			}
			else
			{
				maidNode.m_isOverflow = false;
			}
		}

		// Redraws every row so the new overflow flags show.
		m_list.UpdateList();
	}

	/// <summary>
	/// Toggles the clicked node; nodes whose CanSelect is false are ignored.
	/// </summary>
	void SetSelection(UIMaidSelNode uiNode)
	{
		if (uiNode.m_node.CanSelect == false)
			return;

		if (m_maxSelectionCount > 1)
		{
			bool selected = uiNode.m_node.m_isSelected;
			int count = m_list.m_nodes.FindAll(x => x.m_isSelected).Length;
			int cp = GetSelectedCP();
            
			// Deselects only while more than m_minSelectionCount nodes are selected.
			if (selected && count > m_minSelectionCount)
			{
				uiNode.m_node.m_isSelected = false;
				uiNode.UpdateNode();
				UpdateCPDisplay();
			}
			else if (selected == false && count < m_maxSelectionCount)
			{
				// Compares only the CP already used against the cap; for example, a max of 30 with
				// 29 used still admits a maid here.
				if (m_maxMaidCP <= 0 || cp < m_maxMaidCP)
				{
					uiNode.m_node.m_isSelected = true;
					uiNode.UpdateNode();
					UpdateCPDisplay();
				}
			}
		}
		else
		{
			// Single-select: clicking the selected node clears it, and clicking another node
			// selects it and clears every other node, with no count or CP check.
			bool selected = uiNode.m_node.m_isSelected;

			if (selected)
			{
				uiNode.m_node.m_isSelected = false;
				uiNode.UpdateNode();
			}
			else
			{
				uiNode.m_node.m_isSelected = true;

				foreach (var maidNode in m_list.m_nodes)
				{
					if (maidNode != uiNode.m_node)
						maidNode.m_isSelected = false;
				}

				// The whole list is redrawn because other rows may have lost their selection.
				m_list.UpdateList();
			}
		}

		// The selected-count label is refreshed after either branch.
		m_lbSelected.text = m_list.m_nodes.FindAll(x => x.m_isSelected).Length.ToString();
	}

	/// <summary>
	/// Sends any pending form changes first, then reports the current selection's IDs in list
	/// order, then fades the menu out.
	/// </summary>
	void OnOK()
	{
		ProcessFormDiffList();
		if (m_formDiffList.Count > 0)
			SendChangeFormRequest();

		if (m_onOK != null)
		{
			var nodes = m_list.m_nodes.FindAll(x => x.m_isSelected);

			long[] maidIDs = new long[nodes.Length];

			for (int i = 0; i < nodes.Length; i++)
			{
				maidIDs[i] = nodes[i].m_info.id;
			}

			m_onOK(maidIDs);
		}

		Singleton<MenuMaidSelection>.ins.FadeOut();
	}

	/// <summary>
	/// Closes without confirming. The callback fires only when forms were changed, and then it
	/// receives the selection captured in Initialize, not the current one.
	/// </summary>
	void OnBack()
	{
		ProcessFormDiffList();
		if (m_formDiffList.Count > 0)
		{
			SendChangeFormRequest();

			if (m_onOK != null)
				m_onOK(m_initialSelections);
		}

		Singleton<MenuMaidSelection>.ins.FadeOut();
	}

	/// <summary>
	/// Opens the strengthen menu for the maid in the details panel. It refuses a maid that cannot
	/// be strengthened (checked first) or one whose pot, found by maid id with -1 meaning none, is
	/// in the Metallurge state.
	/// </summary>
	void OnStrengthen()
	{
		var maid = m_maidDetails.m_maid;
		var player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		int index = player.profile.GetPotIndexByMaidID(maid.id);

		if (maid.CanStrengthen == false)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_ReasonLevelMax"));
			return;
		}

		if (index != -1 && player.pots[index].PotState == AlchemyPotState.Metallurge)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_ReasonMetallurge"));
			return;
		}

		Singleton<MenuMaidStrengthen>.ins.Show(maid);
	}

	/// <summary>
	/// Builds parallel arrays where target[i] pairs with form[i]; for example, diffs for maid 7 to
	/// form 2 and maid 9 to form 0 send target [7,9] and form [2,0].
	/// </summary>
	void SendChangeFormRequest()
	{
		SimpleJson.JsonArray targets = new SimpleJson.JsonArray();
		SimpleJson.JsonArray forms = new SimpleJson.JsonArray();

		foreach (var diff in m_formDiffList)
		{
			targets.Add(diff.maidID);
			forms.Add(diff.formAfter);
		}

		SimpleJson.JsonObject param = new SimpleJson.JsonObject();
		param.Add("target", targets);
		param.Add("form", forms);

		MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.setMaidForm", param, E_SignalType.OnPlayerChange);
	}

	//---------------------------------------------------------------------------

	void OnMaidClicked(GameObject go)
	{
		// Selection toggles before the details panel switches to the clicked maid.
		UIMaidSelNode uiNode = go.GetComponent<UIMaidSelNode>();

		if (uiNode == null || uiNode.m_node == null)
			return;

		SetSelection(uiNode);

		uiNode.PlayHighlight();
		m_maidDetails.SetMaid(uiNode.m_node);
	}

	void OnMaidTextureClicked(GameObject go)
	{
		// The node is fetched from the clicked object's grandparent. This path shows details
		// without changing the selection.
		UIMaidSelNode uiNode = go.transform.parent.parent.GetComponent<UIMaidSelNode>();

		if (uiNode == null || uiNode.m_node == null)
			return;

		uiNode.PlayHighlight();
		m_maidDetails.SetMaid(uiNode.m_node);
	}

	void ClickMaidByIndex(int index)
	{
		// Orders the visible items from top to bottom by local y, larger y first; for example,
		// rows at y 0, -120 and -240 with index 1 pick the row at -120. index must be below the
		// number of dynamic items.
		var uiNodes = new List<UICKListItem<MaidSelNode>>(m_list.m_dynamicItems);
		uiNodes.Sort((x, y) => (int)y.CachedTrans.localPosition.y - (int)x.CachedTrans.localPosition.y);
		OnMaidClicked(uiNodes[index].gameObject);
	}

	//---------------------------------------------------------------------------

	void OnChangeForm(GameObject go)
	{
		// Only Normal-type maids whose CanChangeForm is true reach the form picker, which calls
		// OnFormChanged with the chosen form.
		var maid = m_maidDetails.m_maid;

		if (maid.CachedConf.Type != E_MaidType.Normal)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_CannotChangeForm"));
			return;
		}

		if (maid.CanChangeForm == false)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_ChangeFormHint"));
			return;
		}

		Singleton<MenuMaidForm>.ins.Show(maid.configid, maid.form, OnFormChanged);
	}

	void OnFormChanged(int form)
	{
		var maid = m_maidDetails.m_maid;

		// Choosing the form the maid already has does nothing.
		if (maid.form != form)
		{
			// An existing entry keeps its formBefore. For example, changing 0 to 1 and back to 0
			// leaves before 0 and after 0, which ProcessFormDiffList then drops.
			MaidFormDiff diff = m_formDiffList.Find(x => { return x.maidID == maid.id; });

			if (diff == null)
			{
				m_formDiffList.Add(new MaidFormDiff {
					maidID = maid.id,
					formBefore = maid.form,
					formAfter = form
				});
			}
			else
			{
				diff.formAfter = form;
			}

			// The maid's form is updated locally at once, but the request goes out only on OK or
			// Back.
			maid.form = form;
			m_maidDetails.SetMaid(maid);
			m_list.UpdateList();
		}
	}

	void ProcessFormDiffList()
	{
		for (int i = 0; i < m_formDiffList.Count; i++)
		{
			var diff = m_formDiffList[i];

			if (diff.formBefore == diff.formAfter)
			{
				// Decrementing i after a removal keeps the next entry from being skipped.
				m_formDiffList.RemoveAt(i--);
			}
		}
	}

	void OnSort(GameObject go)
	{
		// The saved key marks the current choice in the popup.
		Singleton<MenuPopupWheel>.ins.Show(s_sortStrings, PlayerPrefs.GetString("MAID_SORT", "MAID_SortByLevelDesc"), OnSortChanged);
	}

	/// <summary>
	/// Every ordering first groups by ExcludeCode ascending and then applies its own key; an
	/// unknown key leaves the array as it is.
	/// </summary>
	private void DoSort(MaidSelNode[] nodes, string sort)
	{
		switch (sort)
		{
			// Then sorts by SelectionCode ascending, rarity from high to low, and configid
			// ascending.
			case "MAID_SortByGroup":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					if (x.SelectionCode != y.SelectionCode)
						return x.SelectionCode - y.SelectionCode;

					if (x.m_info.CachedConf.rarity != y.m_info.CachedConf.rarity)
						return y.m_info.CachedConf.rarity - x.m_info.CachedConf.rarity;

					return x.m_info.configid - y.m_info.configid;
				});

				break;

			case "MAID_SortByGotcha":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					// Ascending maid id.
					return (int)(x.m_info.id - y.m_info.id);
				});

				break;

			case "MAID_SortByGotchaDesc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return (int)(y.m_info.id - x.m_info.id);
				});

				break;

			case "MAID_SortByRarityDesc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					if (x.m_info.CachedConf.rarity != y.m_info.CachedConf.rarity)
						return y.m_info.CachedConf.rarity - x.m_info.CachedConf.rarity;

					// configid breaks ties in rarity.
					return x.m_info.configid - y.m_info.configid;
				});

				break;

			case "MAID_SortByRarityAsc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					if (x.m_info.CachedConf.rarity != y.m_info.CachedConf.rarity)
						return x.m_info.CachedConf.rarity - y.m_info.CachedConf.rarity;

					return x.m_info.configid - y.m_info.configid;
				});

				break;

			case "MAID_SortByCPDesc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return y.m_info.CachedConf.carriagePoint - x.m_info.CachedConf.carriagePoint;
				});

				break;

			case "MAID_SortByCPAsc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return x.m_info.CachedConf.carriagePoint - y.m_info.CachedConf.carriagePoint;
				});

				break;

			case "MAID_SortByLevelDesc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return y.m_info.lv - x.m_info.lv;
				});

				break;

			case "MAID_SortByLevelAsc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return x.m_info.lv - y.m_info.lv;
				});

				break;

			case "MAID_SortByATKDesc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return y.m_info.CardAttack - x.m_info.CardAttack;
				});

				break;

			case "MAID_SortByATKAsc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return x.m_info.CardAttack - y.m_info.CardAttack;
				});

				break;

			case "MAID_SortByDEFDesc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return y.m_info.CardDefence - x.m_info.CardDefence;
				});

				break;

			case "MAID_SortByDEFAsc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return x.m_info.CardDefence - y.m_info.CardDefence;
				});

				break;

			case "MAID_SortByHPDesc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return y.m_info.CardHealth - x.m_info.CardHealth;
				});

				break;

			case "MAID_SortByHPAsc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return x.m_info.CardHealth - y.m_info.CardHealth;
				});

				break;

			case "MAID_SortByALCDesc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return y.m_info.CardAlchemyValue - x.m_info.CardAlchemyValue;
				});

				break;

			case "MAID_SortByALCAsc":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return x.m_info.CardAlchemyValue - y.m_info.CardAlchemyValue;
				});

				break;

			case "MAID_SortByElement":
				Array.Sort(nodes, (x, y) =>
				{
					if (x.ExcludeCode != y.ExcludeCode)
						return x.ExcludeCode - y.ExcludeCode;

					return x.m_info.CachedConf.nature - y.m_info.CachedConf.nature;
				});

				break;

            default:
				break;
		}
	}

	void OnSortChanged(string sort)
	{
		// Sorts the list's own array in place, and SetNodes then rebuilds the rows from it. The
		// key is saved so the next Initialize reuses it.
		DoSort(m_list.m_nodes, sort);
		m_list.SetNodes(m_list.m_nodes);
		PlayerPrefs.SetString("MAID_SORT", sort);

		m_lbSort.text = Localization.instance.Get(sort);
	}
}
