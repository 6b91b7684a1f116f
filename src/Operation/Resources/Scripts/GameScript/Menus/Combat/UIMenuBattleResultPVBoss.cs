/*
 * Shows the result screen after a boss battle: a victory or defeat page, the player's and up to
 * four team members' level and experience bars, and on victory a reward summary plus up to five
 * tappable gift slots. Tapping a slot snapshots the player's items and profile, asks the server to
 * use that item, and diffs the response against the snapshot to list what was gained in a
 * scrollable panel. OK runs a coroutine that chains the level-up, evolve and summon animations one
 * after another through a shared waiting flag. It then either opens the catch menu or finishes the
 * battle. Initialize must run first, because every other method reads the battle log it stores.
 */
using UnityEngine;
using CodeTitans.JSon;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJson;
using JSonExt = CodeTitans.JSon.JSon;
using JSonObject = SimpleJson.JsonObject;

public class UIMenuBattleResultPVBoss : MenuRootController
{
	/// <summary>
	/// Kind tag for an Award; PlayAward adds Chip, Money, AP and BP entries, and the explicit
	/// numbers are kept as written.
	/// </summary>
	public enum E_AwardType
	{
		Chip = 1,
		Item = 3,
		Money = 4,
		AP = 5,
		BP = 6,
	}
	
	/// <summary>
	/// One reward row built by PlayAward: id is set only for chips, and count is 1 per chip or the
	/// whole amount for the resource kinds.
	/// </summary>
	public class Award
	{
		public E_AwardType type;
		public int id;
		public int count;
	}
	
	/// <summary>
	/// An id/amount pair read from JSON; amount may be missing without throwing and then keeps its
	/// default of 0.
	/// </summary>
	[JSonSerializable]
	public class RespMaidIDCountPairs
	{
		[JSonMember]
		public int id;
		[JSonMember(SuppressThrowWhenMissing = true)]
		public int amount;
	}
	
	/// <summary>
	/// Read from the same useItem response in GetBoxInfo, only when that response has a maidView
	/// key; either array may be absent.
	/// </summary>
	[JSonSerializable]
	public class RespPlayerViewChange
	{
		[JSonMember(SuppressThrowWhenMissing = true)]
		public RespMaidIDCountPairs[] itemView;
		[JSonMember(SuppressThrowWhenMissing = true)]
		public RespMaidIDCountPairs[] maidView;
	}
	
	/// <summary>
	/// Initialize checks exactly one of these two tabs, depending on the winner.
	/// </summary>
	public UITabPage m_tabVictory;
	public UITabPage m_tabDefeat;
	public UIAnimController m_winAnim;
	public UIAnimController m_loseAnim;
	
	public UITexture m_texPlayerWin;
	public UITexture m_texPlayerLose;
	
	/// <summary>
	/// Player bar animated from the pre-battle level and experience plus the experience gained.
	/// </summary>
	public UILevelExpAnimation m_playerLvExp;
	/// <summary>
	/// Moved to y -45 when the battle gave no experience.
	/// </summary>
	public Transform m_transMaidLvExpPivot;
	/// <summary>
	/// Its child count is set to the number of shown team members, at most four.
	/// </summary>
	public UIGrid m_maidLvExpGrid;
	public UICenterGrid m_centerGrid;
	
	public GameObject m_goItemGroup;
	public UILabel m_lbItem;
	
	/// <summary>
	/// Shown only on defeat, once the round list has 10 or more entries.
	/// </summary>
	public GameObject m_over10RoundsObj;
	
	// member for Boss result display award list
	public UIPanel m_awardPanel;
	/// <summary>
	/// Disabled when PlayAward starts.
	/// </summary>
	public Transform m_awardTrans;
	public BoxCollider m_awardCollider;
	/// <summary>
	/// Enabled only when the battle menu is not shown.
	/// </summary>
	public UISprite m_sprMask;
	
	public UILabel m_lbDefeat1;
	public UILabel m_lbDefeat2;
	
	/// <summary>
	/// Rebuilt on each PlayAward from chips, money, AP and BP; items go to m_dicItemNameCount and
	/// m_listItemId instead.
	/// </summary>
	List<Award> m_awardList = new List<Award>();

	/// <summary>
	/// Set by Initialize and read by the award, gift and end-of-battle code.
	/// </summary>
	BattleLog m_battleLog;

	public GameObject m_gachaButton;
	public GameObject m_soulUpgrade;
	
	public GameObject m_strengthenContentBG;
	public GameObject m_strengthContent;
	
	/// <summary>
	/// Its parent is m_awardMgr, which stays hidden until PlayAward fills the texts.
	/// </summary>
	public UILabel m_getTxt1;
	public UILabel m_getTxt2;
	
	/// <summary>
	/// Gift slot labels; each label's parent object becomes the matching m_giftMgr slot.
	/// </summary>
	public UILabel m_giftTxt1;
	public UILabel m_giftTxt2;
	public UILabel m_giftTxt3;
	public UILabel m_giftTxt4;
	public UILabel m_giftTxt5;
	
	public UITexture m_giftTexture1;
	public UITexture m_giftTexture2;
	public UITexture m_giftTexture3;
	public UITexture m_giftTexture4;
	public UITexture m_giftTexture5;
	
	/// <summary>
	/// Gift slot roots found in Initialize; InitGift renames each to its item id as a string, which
	/// the BtnGift handlers parse back into an int.
	/// </summary>
	GameObject m_giftMgr1;
	GameObject m_giftMgr2;
	GameObject m_giftMgr3;
	GameObject m_giftMgr4;
	GameObject m_giftMgr5;
	
	/// <summary>
	/// Box-contents panel, shown by GetBoxInfo when rows exist and hidden again by BtnSureGet.
	/// </summary>
	public GameObject m_giftResultMgr;
	/// <summary>
	/// Inactive template row that ShowBoxInfo clones once per reward row.
	/// </summary>
	public GameObject m_objBoxItem;
	public UIGrid m_boxGrid;
	public UIDraggablePanel m_boxDraggablePanel;
	
	/// <summary>
	/// Clones from the last ShowBoxInfo, destroyed before the next rebuild.
	/// </summary>
	GameObject[] m_objBoxItems;
	/// <summary>
	/// Star prefab, loaded from Resources on the first Initialize and reused afterwards.
	/// </summary>
	Transform m_starPref;
	GameObject m_awardMgr;
	/// <summary>
	/// Set by GetBoxInfo, then consumed and cleared by MaidsBagFull.
	/// </summary>
	bool m_bFullMaids;
	
	/// <summary>
	/// Rows built by GetBoxInfo, one per gained item, team member or currency.
	/// </summary>
	List<BossBoxInfo> m_boxInfo = new List<BossBoxInfo>();
	/// <summary>
	/// Deep copies of the item list taken just before a useItem request, so that GetBoxInfo can
	/// compute the increases.
	/// </summary>
	List<ItemInfo> m_itemInfoBefore = new List<ItemInfo>();
	/// <summary>
	/// Profile snapshot taken at the same time as m_itemInfoBefore.
	/// </summary>
	ProfileInfo m_profileBefore = new ProfileInfo();
	/// <summary>
	/// Maps each item config name to how many of that item were received; it feeds the summary
	/// text.
	/// </summary>
	Dictionary<string, int> m_dicItemNameCount = new Dictionary<string, int>();
	/// <summary>
	/// Received item ids in order, duplicates kept; InitGift maps index 0–4 to slots 1–5.
	/// </summary>
	List<int> m_listItemId = new List<int>();
	
	public void Initialize( BattleLog battleLog )
	{
		CKDebug.LogWarning("[EXP]" + battleLog.m_battleResult.m_experience);
		m_battleLog = battleLog;
		// Input stays blocked until the win or lose animation calls OpenInput.
		Singleton<MenuBattleResultPVBoss>.ins.BlockInput();
		
		// get text object
		m_awardMgr = m_getTxt1.transform.parent.gameObject;
		// Hides the award text and all five gift slots; PlayAward and InitGift turn them back on.
		m_awardMgr.SetActive(false);
		m_giftMgr1 = m_giftTxt1.transform.parent.gameObject;
		m_giftMgr2 = m_giftTxt2.transform.parent.gameObject;
		m_giftMgr3 = m_giftTxt3.transform.parent.gameObject;
		m_giftMgr4 = m_giftTxt4.transform.parent.gameObject;
		m_giftMgr5 = m_giftTxt5.transform.parent.gameObject;
		m_giftMgr1.SetActive(false);
		m_giftMgr2.SetActive(false);
		m_giftMgr3.SetActive(false);
		m_giftMgr4.SetActive(false);
		m_giftMgr5.SetActive(false);
		if (null == m_starPref) {
			m_starPref = Resources.Load("SceneRes/UIPreFab/Stars13", typeof(Transform)) as Transform;
		}
		// Hides the box panel and the template, so only its clones appear.
		m_giftResultMgr.SetActive(false);
		m_objBoxItem.SetActive(false);
		
		// A winner value of 0 takes the victory branch; any other value shows defeat.
		if ( m_battleLog.m_battleResult.m_winner == 0 )
		{
			m_tabVictory.isChecked = true;
			m_tabDefeat.isChecked = false;
			
			m_playerLvExp.Init( PlayerInfo.GetLevelExpAnimData( m_battleLog.m_init.m_playerLv, m_battleLog.m_init.m_playerExp, m_battleLog.m_battleResult.m_experience ) );
			if (m_battleLog.m_battleResult.m_experience <= 0) {
				m_transMaidLvExpPivot.localPosition = new Vector3(0, -45, 0);
			}
			
			// Team 1 units for which HasAttribute is true with the combined NPC|Assist mask are
			// left out.
			List<BattleUnit> players = m_battleLog.m_init.Team1Units.FindAll( x => !x.HasAttribute(E_BattleUnitType.NPC|E_BattleUnitType.Assist) );
			// Caps the rows at four; for example six units give four rows, taken in list order.
			int activeMaid = Mathf.Min(4, players.Count);
			MonoUtil.SetChildCount(m_maidLvExpGrid.transform, null, activeMaid);
			for ( int i = 0; i < activeMaid; ++i)
			{
				BattleUnit unit = players[i];
				UILevelExpAnimation lvExpAnim = m_maidLvExpGrid.transform.GetChild(i).GetComponent<UILevelExpAnimation>();

				UIMaidIcon128.SetTexture(lvExpAnim.m_texArray[0], unit.Conf.spriteName);
				
				// m_position is compared after subtracting 1, so a unit at position 3 is looked up
				// as 2 in m_deadMaids; those units are greyed and labelled.
				if (StaticConfigureExtension.Exists(m_battleLog.m_battleResult.m_deadMaids, unit.m_position - 1))
				{
					lvExpAnim.m_texArray[0].color = Color.gray;
					if (lvExpAnim.m_lbTexture != null)
						lvExpAnim.m_lbTexture.text = Localization.instance.Get("BTL_TowerDead");
				}
				else
				{
					lvExpAnim.m_texArray[0].color = Color.white;
					if (lvExpAnim.m_lbTexture != null)
						lvExpAnim.m_lbTexture.text = string.Empty;
				}
				
				// Every shown member animates the same battle experience value on its own level
				// curve.
				lvExpAnim.Init(MaidInfo.GetLevelExpAnimData(unit.Conf.rarity, unit.m_level, unit.Conf.curMaxLV, unit.m_exp, m_battleLog.m_battleResult.m_experience));
			}
			// The child count just changed, so the grid is repositioned and recentred.
			m_maidLvExpGrid.repositionNow = true;
			m_centerGrid.m_recenterNow = true;

			// The local player's career picks the portrait; it falls back to 1 when there is no
			// local player.
			int headImageType = Singleton<PlayerInfoManager>.ins.LocalPlayer != null ? Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career : 1;
			UIRolePhoto512.SetTexture(m_texPlayerWin, headImageType, NPCExpression.Common);
			
			// Input reopens only after the win animation, and awards are played only on victory.
			m_winAnim.Play(() =>
			   {
				Singleton<MenuBattleResultPVBoss>.ins.OpenInput();
				StartCoroutine( PlayAward() );
			});
		}
		else
		{
			// The defeat texts come from a different pair of keys when IsMeBoss is true.
			if (Singleton<MenuAssistBoss>.ins.m_menuCtrl.IsMeBoss)
			{
				m_lbDefeat1.text = Localization.instance.Get("BTL_DefeatedBoss");
				m_lbDefeat2.text = Localization.instance.Get("BTL_DefeatedBossDestription");
			}
			else
			{
				m_lbDefeat1.text = Localization.instance.Get("BTL_Defeated");
				m_lbDefeat2.text = Localization.instance.Get("BTL_DefeatedDestription");
			}

			int headImageType = Singleton<PlayerInfoManager>.ins.LocalPlayer != null ? Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career : 1;
			UIRolePhoto512.SetTexture( m_texPlayerLose, headImageType, NPCExpression.Cry );
			
			// On defeat the animation callback only reopens input; no awards are shown.
			m_loseAnim.Play( Singleton<MenuBattleResultPVBoss>.ins.OpenInput );
			
			// display "Battle contiunes over 10 rounds" hint
			if (m_battleLog.m_roundList.Count >= 10) {
				m_over10RoundsObj.SetActive(true);
			}
			
			m_tabVictory.isChecked = false;
			m_tabDefeat.isChecked = true;
		}
		
		m_sprMask.enabled = !Singleton<MenuBattle>.ins.IsShown;
		// Passing true activates the gacha and upgrade objects, because the flag goes straight to
		// SetActive.
		HideSomeUIs(true);
	}
	
	void HideSomeUIs(bool isHide)
	{
		m_gachaButton.SetActive(isHide);
		m_soulUpgrade.SetActive(isHide);
	}
	
	/// <summary>
	/// Coroutine run after the win animation: it clears old award state, sorts the battle rewards
	/// into lists, writes the summary text, waits 0.3 s and then fills the gift slots.
	/// </summary>
	IEnumerator PlayAward()
	{
		m_awardCollider.enabled = false;
		m_awardPanel.GetComponent<UIDraggablePanel>().ResetPosition();
		// Clears the previous children and lists so a repeated call doesn't add to the old
		// entries.
		MonoUtil.SetChildCount(m_awardPanel.transform, null, 0);
		m_awardList.Clear();
		m_dicItemNameCount.Clear();
		m_listItemId.Clear();
		
		if (m_battleLog.m_battleResult.m_soulFragment != null)
		{
			// One Chip award per id with count 1, so a repeated id gives separate entries.
			foreach (int chipId in m_battleLog.m_battleResult.m_soulFragment)
			{
				m_awardList.Add(new Award() { type = E_AwardType.Chip, id = chipId, count = 1 });
			}
		}
		
		if (m_battleLog.m_battleResult.m_getItems != null)
		{
			// Every id is kept for the gift slots, but only ids with a config are counted by name;
			// for example ids [7, 7, 9] with names A, A, B give {A: 2, B: 1}.
			foreach (int itemId in m_battleLog.m_battleResult.m_getItems)
			{
				m_listItemId.Add(itemId);
				ItemConfigure itemConf = StaticConfigureExtension.Find(StaticConfigure.ins.items, x => x.ItemId == itemId);
				if (itemConf != null)
				{
					bool isNew = true;
					// A matching name is incremented; otherwise the name starts at 1.
					foreach (KeyValuePair<string, int> pair in m_dicItemNameCount)
					{
						if (pair.Key == itemConf.ItemName)
						{
							int count = m_dicItemNameCount[itemConf.ItemName];
							m_dicItemNameCount[itemConf.ItemName] = count + 1;
							isNew = false;
							break;
						}
					}
					if (isNew)
					{
						m_dicItemNameCount[itemConf.ItemName] = 1;
					}
				}
			}
		}
		
		// Money, AP and BP are added only when positive.
		if (m_battleLog.m_battleResult.m_money > 0)
		{
			m_awardList.Add(new Award() { type = E_AwardType.Money, count = m_battleLog.m_battleResult.m_money });
		}
		if (m_battleLog.m_battleResult.m_restoreAP > 0)
		{
			m_awardList.Add(new Award() { type = E_AwardType.AP, count = m_battleLog.m_battleResult.m_restoreAP });
		}
		if (m_battleLog.m_battleResult.m_restoreBP > 0)
		{
			m_awardList.Add(new Award() { type = E_AwardType.BP, count = m_battleLog.m_battleResult.m_restoreBP });
		}
		
		m_awardMgr.SetActive(true);
		string itemText = string.Empty;
		// Entries are joined with no separator, such as "<name1> x2<name2> x1", in dictionary
		// order.
		foreach (KeyValuePair<string, int> pair in m_dicItemNameCount)
		{
			itemText = itemText + Localization.instance.Get(pair.Key) + " x" + pair.Value;
		}
		m_getTxt1.text = Localization.instance.Get("ASSISTB_GiftTxt1");
		// The item text goes into the placeholder of the localized template.
		m_getTxt2.text = string.Format(Localization.instance.Get("ASSISTB_GiftTxt2"), itemText);
		
		yield return new WaitForSeconds(0.3f);
		
		InitGift();
	}
	
	/// <summary>
	/// Fills slot N+1 from m_listItemId[N] for N = 0–4; ids past the fifth get no slot, and ids
	/// without a config are logged while their slot stays hidden. A repeated id takes a slot of its
	/// own.
	/// </summary>
	void InitGift()
	{
		for (int i = 0; i < m_listItemId.Count; i++)
		{
			ItemConfigure itemConf = StaticConfigureExtension.Find(StaticConfigure.ins.items, x => x.ItemId == m_listItemId[i]);
			if (itemConf != null)
			{
				if (i == 0)
				{
					m_giftMgr1.SetActive(true);
					m_giftMgr1.name = itemConf.ItemId.ToString();
					m_giftTxt1.text = Localization.instance.Get(itemConf.ItemName);
					UIItemIcon96.SetTexture(m_giftTexture1, itemConf.ItemIcon);
				}
				else if (i == 1)
				{
					m_giftMgr2.SetActive(true);
					m_giftMgr2.name = itemConf.ItemId.ToString();
					m_giftTxt2.text = Localization.instance.Get(itemConf.ItemName);
					UIItemIcon96.SetTexture(m_giftTexture2, itemConf.ItemIcon);
				}
				else if (i == 2)
				{
					m_giftMgr3.SetActive(true);
					m_giftMgr3.name = itemConf.ItemId.ToString();
					m_giftTxt3.text = Localization.instance.Get(itemConf.ItemName);
					UIItemIcon96.SetTexture(m_giftTexture3, itemConf.ItemIcon);
				}
				else if (i == 3)
				{
					m_giftMgr4.SetActive(true);
					m_giftMgr4.name = itemConf.ItemId.ToString();
					m_giftTxt4.text = Localization.instance.Get(itemConf.ItemName);
					UIItemIcon96.SetTexture(m_giftTexture4, itemConf.ItemIcon);
				}
				else if (i == 4)
				{
					m_giftMgr5.SetActive(true);
					m_giftMgr5.name = itemConf.ItemId.ToString();
					m_giftTxt5.text = Localization.instance.Get(itemConf.ItemName);
					UIItemIcon96.SetTexture(m_giftTexture5, itemConf.ItemIcon);
				}
			}
			else
			{
				Debug.Log("Gift Id.....Error: " + m_listItemId[i]);
			}
		}
	}
	
	public void OnOK()
	{
		// Runs the end sequence as a coroutine so it can wait for each animation in turn.
		StartCoroutine(EndBattleProcess());
	}
	
	/// <summary>
	/// For a non-server battle it finishes at once. Otherwise, on victory, it waits in turn for the
	/// player level-up, member level-up and evolve animations. Each Show callback clears the shared
	/// waiting flag, and the loops below yield one frame until it does. The combine and catch steps
	/// run on both outcomes.
	/// </summary>
	IEnumerator EndBattleProcess()
	{
		bool waiting = false;
		if (!m_battleLog.m_isServerBattle)
		{
			MenuBattleResultPVBoss.FinishBattle();
			yield break;
		}
		
		if (m_battleLog.m_battleResult.m_winner == 0)
		{
			int levelBefore = m_battleLog.m_init.m_playerLv;
			// Level reached from the starting experience plus the experience gained.
			int levelNow = PlayerInfo.GetLevelByExp(m_battleLog.m_init.m_playerExp + m_battleLog.m_battleResult.m_experience);
			// Shown only when there is no local player or the computed level is not above the
			// profile level; for example before 5, computed 6, profile 6 shows 5→6.
			if (Singleton<PlayerInfoManager>.ins.LocalPlayer == null || levelNow <= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
			{
				if (levelNow > levelBefore)
				{
					waiting = true;
					Singleton<MenuPlayerLevelUpAnim>.ins.Show(levelBefore, levelNow, () => { waiting = false; });
				}
			}
			while (waiting)
				yield return null;
			
			List<MaidInfo> maidsBefore = new List<MaidInfo>();
			List<MaidInfo> maidsAfter = new List<MaidInfo>();
			// Compares the pre-battle snapshot with the current member data.
			GetLevelUpMaidList(ref maidsBefore, ref maidsAfter);
			if (maidsBefore.Count > 0)
			{
				waiting = true;
				Singleton<MenuMaidLevelUpAnim>.ins.Show(maidsBefore, maidsAfter, () => { waiting = false; });
			}
			while (waiting)
				yield return null;
			
			maidsBefore = new List<MaidInfo>();
			maidsAfter = new List<MaidInfo>();
			GetEvolveMaidList(ref maidsBefore, ref maidsAfter);
			if (maidsBefore.Count > 0)
			{
				waiting = true;
				Singleton<MenuEvolveAnim>.ins.Show(maidsBefore, maidsAfter, () => { waiting = false; });
			}
			while (waiting)
				yield return null;
		}
		
		// Shows the get-maid menu and the summon animation, plus a limit warning when the member
		// count has reached MaxMaidCount; the loop below waits for both to close.
		if (m_battleLog.m_battleResult.m_combineMaid != null && m_battleLog.m_battleResult.m_combineMaid.Length > 0)
		{
			Singleton<MenuGetMaid>.ins.Show(m_battleLog.m_battleResult.m_combineMaid);
			if (Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count >= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxMaidCount)
			{
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_MaidCountLimitHint"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.Normal);
			}
			waiting = true;
			Singleton<MenuSummonAnim>.ins.Show(m_battleLog.m_battleResult.m_combineMaid, string.Empty, () => { waiting = false; });
		}
		while (waiting || Singleton<MenuGetMaid>.ins.IsShown)
			yield return null;
		
		// Hides the battle and result menus and passes the counts of items 41 and 40 to the catch
		// menu; with nothing to catch it finishes the battle.
		if (m_battleLog.m_battleResult.m_getMaids.Length > 0)
		{
			int bigCount = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(41);
			int smallCount = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(40);
			Singleton<MenuBattle>.ins.Hide();
			Singleton<MenuBattleResultPVBoss>.ins.Hide();
			Singleton<MenuMaidCatch>.ins.Show(m_battleLog.m_battleResult.m_getMaids, bigCount, smallCount, m_battleLog.m_battleResult);
		}
		else
		{
			MenuBattleResultPVBoss.FinishBattle();
		}
	}
	
	/// <summary>
	/// Pairs each pre-battle member with the current member of the same id, and adds both at the
	/// same index when the level rose; the lists stay empty if the snapshot or the local player is
	/// null.
	/// </summary>
	void GetLevelUpMaidList(ref List<MaidInfo> maidsBefore, ref List<MaidInfo> maidsAfter)
	{
		maidsBefore.Clear();
		maidsAfter.Clear();
		if (Singleton<MenuBattlePrepare>.ins.m_maidsBeforeBattle == null || Singleton<PlayerInfoManager>.ins.LocalPlayer == null)
			return;
		
		foreach (MaidInfo maidBefore in Singleton<MenuBattlePrepare>.ins.m_maidsBeforeBattle)
		{
			MaidInfo maidAfter = StaticConfigureExtension.Find(Singleton<PlayerInfoManager>.ins.LocalPlayer.maids, x => x.id == maidBefore.id);
			if (maidAfter.lv > maidBefore.lv)
			{
				maidsBefore.Add(maidBefore);
				maidsAfter.Add(maidAfter);
			}
		}
	}
	
	/// <summary>
	/// Same pairing as GetLevelUpMaidList, but it keeps members whose form value rose.
	/// </summary>
	void GetEvolveMaidList(ref List<MaidInfo> maidsBefore, ref List<MaidInfo> maidsAfter)
	{
		maidsBefore.Clear();
		maidsAfter.Clear();
		if (Singleton<MenuBattlePrepare>.ins.m_maidsBeforeBattle == null || Singleton<PlayerInfoManager>.ins.LocalPlayer == null)
			return;
		
		foreach (MaidInfo maidBefore in Singleton<MenuBattlePrepare>.ins.m_maidsBeforeBattle)
		{
			MaidInfo maidAfter = StaticConfigureExtension.Find(Singleton<PlayerInfoManager>.ins.LocalPlayer.maids, x => x.id == maidBefore.id);
			if (maidAfter.form > maidBefore.form)
			{
				maidsBefore.Add(maidBefore);
				maidsAfter.Add(maidAfter);
			}
		}
	}
	
	/// <summary>
	/// Returns ids of chip configs whose owned count reaches requireChips (10 owned and 10 required
	/// counts); the array is empty with no local player.
	/// </summary>
	int[] GetPVEChipsForSummon()
	{
		List<int> chips = new List<int>();
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		if (player == null)
			return chips.ToArray();
		
		foreach (PVEChipConfigure chipConf in StaticConfigure.ins.pveChips)
		{
			if (player.GetItemCount(chipConf.pveChipID) >= chipConf.requireChips)
				chips.Add(chipConf.pveChipID);
		}
		return chips.ToArray();
	}
	
	void OnGacha()
	{
		// Button handler that opens the gacha menu.
		Singleton<MenuGacha>.ins.Show(null);
	}
	
	void OnSoulUpgrade()
	{
		Singleton<MenuMaidStrengthen>.ins.Show();
	}
	
	/// <summary>
	/// The slot name is the item id set by InitGift; it asks to use one of that item and hides the
	/// slot so it can't be tapped again. BtnGift2–5 do the same for their slots.
	/// </summary>
	void BtnGift1(GameObject objGame_)
	{
		ReqGiftBag(int.Parse(objGame_.name), 1);
		objGame_.SetActive(false);
		Debug.Log(objGame_.name);
	}
	
	void BtnGift2(GameObject objGame_)
	{
		ReqGiftBag(int.Parse(objGame_.name), 1);
		objGame_.SetActive(false);
		Debug.Log(objGame_.name);
	}
	
	void BtnGift3(GameObject objGame_)
	{
		ReqGiftBag(int.Parse(objGame_.name), 1);
		objGame_.SetActive(false);
		Debug.Log(objGame_.name);
	}
	
	void BtnGift4(GameObject objGame_)
	{
		ReqGiftBag(int.Parse(objGame_.name), 1);
		objGame_.SetActive(false);
		Debug.Log(objGame_.name);
	}
	
	void BtnGift5(GameObject objGame_)
	{
		ReqGiftBag(int.Parse(objGame_.name), 1);
		objGame_.SetActive(false);
		Debug.Log(objGame_.name);
	}
	
	/// <summary>
	/// Snapshots every item and the profile by a JSON round trip, which gives independent copies
	/// for GetBoxInfo to diff. Only when the connection state isn't Local does it send useItem with
	/// the id and count, with GetBoxInfo as the reply handler.
	/// </summary>
	void ReqGiftBag(int giftId, int giftCount)
	{
		m_itemInfoBefore.Clear();
		foreach (ItemInfo item in Singleton<PlayerInfoManager>.ins.LocalPlayer.itemList)
		{
			m_itemInfoBefore.Add(SerializerExtension.FromJSonString<ItemInfo>(SerializerExtension.ToJSonString<ItemInfo>(item)));
		}
		m_profileBefore = SerializerExtension.FromJSonString<ProfileInfo>(SerializerExtension.ToJSonString<ProfileInfo>(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile));
		
		if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
		{
			JSonObject req = new JSonObject();
			req.Add("itemID", giftId);
			req.Add("count", giftCount);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.useItem", req, E_SignalType.OnPlayerChange, GetBoxInfo);
		}
	}
	
	/// <summary>
	/// Returns early when the standard error handler reports an error. Otherwise it rebuilds
	/// m_boxInfo from the added items, the increases in changed items, team members in maidView,
	/// and increases in money, gold, FP and gacha tickets, then shows the panel or a message.
	/// </summary>
	void GetBoxInfo(JSonObject data)
	{
		if (ErrorCodeExtension.StandardErrorHandler(data, null))
			return;
		
		RespPlayerChange playerChange = SerializerExtension.FromJSonString<RespPlayerChange>(data.ToString());
		m_boxInfo.Clear();
		
		if (playerChange.items_add != null)
		{
			for (int i = 0; i < playerChange.items_add.Length; i++)
			{
				ItemConfigure itemConf = StaticConfigureExtension.Find(StaticConfigure.ins.items, x => x.ItemId == playerChange.items_add[i].configid);
				if (itemConf != null)
				{
					BossBoxInfo info = new BossBoxInfo();
					info.id = itemConf.ItemId;
					info.name = itemConf.ItemName;
					info.quality = -1;
					info.icon = itemConf.ItemIcon;
					info.amount = playerChange.items_add[i].amount;
					info.type = EBossReward.ITEMS;
					m_boxInfo.Add(info);
				}
			}
		}
		
		if (playerChange.items_mod != null)
		{
			for (int i = 0; i < playerChange.items_mod.Length; i++)
			{
				// Matched by configid in the snapshot; items with no snapshot entry or no increase
				// are skipped, and 12 now against 9 before gives a row of 3.
				ItemInfo itemBefore = m_itemInfoBefore.Find(x => x.configid == playerChange.items_mod[i].configid);
				if (itemBefore != null && playerChange.items_mod[i].amount - itemBefore.amount > 0)
				{
					BossBoxInfo info = new BossBoxInfo();
					info.id = itemBefore.CachedConf.ItemId;
					info.name = itemBefore.CachedConf.ItemName;
					info.quality = -1;
					info.icon = itemBefore.CachedConf.ItemIcon;
					info.amount = playerChange.items_mod[i].amount - itemBefore.amount;
					info.type = EBossReward.ITEMS;
					m_boxInfo.Add(info);
				}
			}
		}
		
		// maidView is parsed separately from the same JSON; each entry adds 1 regardless of its
		// amount, so ids [5, 5, 8] give rows 5 x2 and 8 x1.
		if (data.ContainsKey("maidView"))
		{
			RespPlayerViewChange viewChange = SerializerExtension.FromJSonString<RespPlayerViewChange>(data.ToString());
			if (viewChange.maidView != null && viewChange.maidView.Length > 0)
			{
				for (int i = 0; i < viewChange.maidView.Length; i++)
				{
					MaidConfigure maidConf = StaticConfigureExtension.Find(StaticConfigure.ins.maids, x => x.id == viewChange.maidView[i].id);
					bool found = false;
					if (maidConf != null)
					{
						for (int j = 0; j < m_boxInfo.Count; j++)
						{
							if (m_boxInfo[j].type == EBossReward.MAIDS && m_boxInfo[j].id == maidConf.id)
							{
								m_boxInfo[j].amount++;
								found = true;
							}
						}
						if (!found)
						{
							BossBoxInfo info = new BossBoxInfo();
							info.id = maidConf.id;
							info.name = maidConf.name;
							info.quality = maidConf.rarity;
							info.icon = maidConf.pic1;
							info.amount = 1;
							info.type = EBossReward.MAIDS;
							m_boxInfo.Add(info);
						}
					}
				}
			}
		}
		
		// The number of added plus changed members goes to IsFullMaidBag; the flag is reported
		// after the panel is confirmed.
		int maidCount = 0;
		if (playerChange.maids_add != null)
			maidCount += playerChange.maids_add.Length;
		if (playerChange.maids_mod != null)
			maidCount += playerChange.maids_mod.Length;
		if (AssistBossData.IsFullMaidBag(maidCount))
			m_bFullMaids = true;
		
		// Currency rows use localization keys for name and sprite names for icon, and appear only
		// when the value rose.
		if (playerChange.profile != null && playerChange.profile.money - m_profileBefore.money > 0)
		{
			BossBoxInfo info = new BossBoxInfo();
			info.amount = playerChange.profile.money - m_profileBefore.money;
			info.name = "EXPLORE_Coin";
			info.icon = "player_carriageCoin";
			info.type = EBossReward.SILVER;
			m_boxInfo.Add(info);
		}
		if (playerChange.profile != null && playerChange.profile.gold - m_profileBefore.gold > 0)
		{
			BossBoxInfo info = new BossBoxInfo();
			info.amount = playerChange.profile.gold - m_profileBefore.gold;
			info.name = "EXPLORE_Gold";
			info.icon = "player_goldCoin";
			info.type = EBossReward.GOLD;
			m_boxInfo.Add(info);
		}
		if (playerChange.profile != null && playerChange.profile.FP - m_profileBefore.FP > 0)
		{
			BossBoxInfo info = new BossBoxInfo();
			info.amount = playerChange.profile.FP - m_profileBefore.FP;
			info.name = "GACHA_Friend";
			info.icon = "player_friendPoint";
			info.type = EBossReward.FP;
			m_boxInfo.Add(info);
		}
		if (playerChange.profile != null && playerChange.profile.gachaticket - m_profileBefore.gachaticket > 0)
		{
			BossBoxInfo info = new BossBoxInfo();
			info.amount = playerChange.profile.gachaticket - m_profileBefore.gachaticket;
			info.name = "BAG_GachaTicket";
			info.icon = "player_gachaTicket";
			info.type = EBossReward.TICKET;
			m_boxInfo.Add(info);
		}
		
		// With no rows it shows a message box from the BAG_BoxMaidFull key, whose callback does
		// nothing.
		if (m_boxInfo.Count > 0)
		{
			m_giftResultMgr.SetActive(true);
			ShowBoxInfo();
		}
		else
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("BAG_BoxMaidFull"), string.Empty, UIWidget.Pivot.Center, MsgBoxSure, 0, E_ModalLayer.System);
		}
	}
	
	/// <summary>
	/// Destroys the old clones, then clones the template once per row under the grid, at local z -5
	/// and unit scale. It fills the children found by name; members get a member icon and stars
	/// from their rarity, and everything else gets an item icon.
	/// </summary>
	void ShowBoxInfo()
	{
		m_boxDraggablePanel.ResetPosition();
		if (m_objBoxItems != null)
		{
			for (int i = 0; i < m_objBoxItems.Length; i++)
			{
				UnityEngine.Object.DestroyImmediate(m_objBoxItems[i]);
			}
			m_objBoxItems = null;
		}
		
		int count = m_boxInfo.Count;
		if (count == 0)
			return;
		
		m_objBoxItems = new GameObject[count];
		for (int i = 0; i < m_objBoxItems.Length; i++)
		{
			m_objBoxItems[i] = UnityEngine.Object.Instantiate(m_objBoxItem) as GameObject;
			m_objBoxItems[i].SetActive(true);
			m_objBoxItems[i].transform.parent = m_boxGrid.transform;
			m_objBoxItems[i].transform.localPosition = new Vector3(0, 0, -5);
			m_objBoxItems[i].transform.localScale = Vector3.one;
			m_objBoxItems[i].transform.FindChild("lbl_countX").GetComponent<UILabel>().text = "x" + m_boxInfo[i].amount.ToString();
			m_objBoxItems[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(m_boxInfo[i].name);
			if (m_boxInfo[i].type == EBossReward.MAIDS)
			{
				UIMaidIcon128.SetTexture(m_objBoxItems[i].transform.FindChild("tex_icon").GetComponent<UITexture>(), m_boxInfo[i].icon);
				int quality = m_boxInfo[i].quality;
				UIMaidDetails.SetMaidStar(m_objBoxItems[i].transform.FindChild("Stars").GetComponent<UIGrid>(), quality, 0, m_starPref);
			}
			else
			{
				UIItemIcon96.SetTexture(m_objBoxItems[i].transform.FindChild("tex_icon").GetComponent<UITexture>(), m_boxInfo[i].icon);
			}
		}
		// Asks the grid to lay out the new children.
		m_boxGrid.repositionNow = true;
	}
	
	void MsgBoxSure()
	{
	}
	
	/// <summary>
	/// Closes the box panel, then shows the full-bag notice if one is pending.
	/// </summary>
	void BtnSureGet()
	{
		m_giftResultMgr.SetActive(false);
		MaidsBagFull();
	}
	
	void MaidsBagFull()
	{
		if (m_bFullMaids)
		{
			// The flag is cleared first, so the notice appears once per GetBoxInfo that set it.
			m_bFullMaids = false;
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("BAG_BoxMaidFull"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
		}
	}
}
