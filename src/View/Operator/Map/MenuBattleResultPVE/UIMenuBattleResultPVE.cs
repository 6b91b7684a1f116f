/*
 * Drives the PVE battle result panel from a battle log. Initialize picks the victory or defeat tab
 * and keeps input blocked until the win or lose animation ends. On victory it fills the player bar
 * and up to four maid level/experience bars; on defeat it fills the defeat texts. The win
 * animation's callback starts the award-list coroutine. OnOK starts EndBattleProcess, which for
 * server battles plays the player level-up, maid level-up, evolution and new-maid screens in turn,
 * waiting on each through one shared flag. It then opens the maid-catch screen or finishes the
 * battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIMenuBattleResultPVE : MenuRootController
{
    /// <summary>
    /// One row of the award list. id stays 0 for money, AP, BP and tower score, whose amount is
    /// carried in count.
    /// </summary>
    public class Award
    {
        public E_AwardType type;
        public int id;
        public int count;
    }
    public enum E_AwardType
    {
        Chip = 1,
        Item = 3,
        Money = 4,
        AP = 5,
        BP = 6,
        TowerScore = 7,
    }

	#region Widgets
	public UITabPage m_tabVictory;
	public UITabPage m_tabDefeat;
	
	public UIAnimController m_winAnim;
	public UIAnimController m_loseAnim;

	public UITexture m_texPlayerWin;
	public UITexture m_texPlayerLose;
    
	public UILevelExpAnimation m_playerLvExp;
	public Transform m_transMaidLvExpPivot;
	public UIGrid m_maidLvExpGrid;
	public UICenterGrid m_centerGrid;

    public GameObject m_goItemGroup;
    public UILabel m_lbItem;

    public GameObject m_over10RoundsObj;

    public UIPanel m_awardPanel;
    public Transform m_awardTrans;

    public BoxCollider m_awardCollider;

    public UISprite m_sprMask;
    public UILabel m_lbDefeat1;
    public UILabel m_lbDefeat2;

	#endregion

    /// <summary>
    /// Rebuilt from the battle result each time PlayAward runs.
    /// </summary>
    private List<Award> m_awardList = new List<Award>();

    private E_BattleType m_battleType;

    private BattleLog m_battleLog;

    public GameObject m_gachaButton;
    public GameObject m_soulUpgrade;

    public GameObject m_strengthenContentBG;
    public GameObject m_strengthContent;

    public void Initialize(BattleLog battleLog)
	{
        CKDebug.LogWarning("[EXP]"+ battleLog.m_battleResult.m_experience);
        m_battleLog = battleLog;
        
        Singleton<MenuBattleResultPVE>.ins.BlockInput();

		// A winner value of 0 counts as victory here and in EndBattleProcess; any other value
		// shows defeat.
		if (m_battleLog.m_battleResult.m_winner == 0) // 胜利
		{
            m_tabVictory.isChecked = true;
            m_tabDefeat.isChecked = false;
			
			m_playerLvExp.Init(PlayerInfo.GetLevelExpAnimData(m_battleLog.m_init.m_playerLv, 
			                                                  m_battleLog.m_init.m_playerExp, 
			                                                  m_battleLog.m_battleResult.m_experience));
            if (m_battleLog.m_battleResult.m_experience <= 0)
            {
                m_transMaidLvExpPivot.localPosition = new Vector3(0.0f, -45.0f, 0.0f);
            }

            // Units for which HasAttribute on the combined NPC | Assist flags returns true are
            // dropped, and at most the first four of the rest get a bar. For example, 6 eligible
            // units give 4 bars and 2 give 2.
            List<BattleUnit> myUnits = m_battleLog.m_init.Team1Units.FindAll(x => !x.HasAttribute(E_BattleUnitType.NPC | E_BattleUnitType.Assist));
            int count = Mathf.Min(4, myUnits.Count);
            // Resizes the grid to exactly count children, so GetChild(i) below exists for each i.
            m_maidLvExpGrid.transform.SetChildCount(null, count);
            for (int i = 0; i < count; ++i)
            {
                BattleUnit u = myUnits[i];
                UILevelExpAnimation a = m_maidLvExpGrid.transform.GetChild(i).GetComponent<UILevelExpAnimation>();

                UIMaidIcon128.SetTexture(a.m_texArray[0], u.Conf.spriteName);
                // The death lookup uses m_position minus 1; for example, a unit at position 1 is
                // checked as entry 0 of m_deadMaids.
                if (m_battleLog.m_battleResult.m_deadMaids.Exists(u.m_position - 1))
                {
                    a.m_texArray[0].color = Color.gray;
                    if (a.m_lbTexture != null)
                    {
                        a.m_lbTexture.text = Localization.instance.Get("BTL_TowerDead");
                    }
                }
                else
                {
                    a.m_texArray[0].color = Color.white;
                    if (a.m_lbTexture != null)
                    {
                        a.m_lbTexture.text = string.Empty;
                    }
                }
                // Every maid bar is animated with the same experience amount as the player bar.
                a.Init(MaidInfo.GetLevelExpAnimData(u.Conf.rarity, u.m_level, u.Conf.curMaxLV, u.m_exp, m_battleLog.m_battleResult.m_experience));
            }
            // Asks for a re-layout and re-centering now that the number of children has changed.
            m_maidLvExpGrid.repositionNow = true;
            m_centerGrid.m_recenterNow = true;

            // Falls back to profile ID 1 when there is no local player.
            int profileId = Singleton<PlayerInfoManager>.ins.LocalPlayer != null ? Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career : 1;
            UIRolePhoto512.SetTexture(m_texPlayerWin, profileId, NPCExpression.Common);

			// Input opens, and the award rows start, only after the win animation finishes.
			m_winAnim.Play(() =>
			{
                Singleton<MenuBattleResultPVE>.ins.OpenInput();
                StartCoroutine(PlayAward());
			});
		}
		else // 战败
		{
            if (m_battleLog.m_battleType == E_BattleType.Boss)
            {
                m_lbDefeat1.text = Localization.instance.Get("BTL_DefeatedBoss");
                m_lbDefeat2.text = Localization.instance.Get("BTL_DefeatedBossDestription");
            }
            else
            {
                m_lbDefeat1.text = Localization.instance.Get("BTL_Defeated");
                m_lbDefeat2.text = Localization.instance.Get("BTL_DefeatedDestription");
            }

            int profileId = Singleton<PlayerInfoManager>.ins.LocalPlayer != null ? Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career : 1;
            UIRolePhoto512.SetTexture(m_texPlayerLose, profileId, NPCExpression.Cry);

            m_loseAnim.Play(Singleton<MenuBattleResultPVE>.ins.OpenInput);
            if (m_battleLog.m_roundList.Count >= 10)
            {
                m_over10RoundsObj.SetActive(true);
            }

            m_tabVictory.isChecked = false;
            m_tabDefeat.isChecked = true;

        }

        // The mask sprite is enabled only when the battle menu is not shown.
        m_sprMask.enabled = !Singleton<MenuBattle>.ins.IsShown;
        HideSomeUIs(true);
	}

    /// <summary>
    /// The flag goes straight to SetActive, so passing true activates all four objects.
    /// </summary>
    void HideSomeUIs(bool isHide)
    {
        m_gachaButton.SetActive(isHide);
        m_soulUpgrade.SetActive(isHide);
        m_strengthContent.SetActive(isHide);
        m_strengthenContentBG.SetActive(isHide);
    }

    private IEnumerator PlayAward()
    {
        // The collider is off while rows animate in and is turned back on after the last row.
        // Awards are added in this order: chips, items, money, AP, BP, tower score. Chips and
        // items give one row per ID with count 1; each of the others gives one row only when its
        // value is above 0.
        m_awardCollider.enabled = false;
        m_awardPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        // Removes the rows left over from a previous run.
        m_awardPanel.transform.SetChildCount(null, 0);
        m_awardList.Clear();

        // 孤岛碎片
        if (m_battleLog.m_battleResult.m_soulFragment != null)
        {
            foreach (var chipID in m_battleLog.m_battleResult.m_soulFragment)
            {
                m_awardList.Add(new Award() { type = E_AwardType.Chip, id = chipID, count = 1 });
                
            }
        }

        // 普通道具
        if (m_battleLog.m_battleResult.m_getItems != null)
        {
            foreach (var itemID in m_battleLog.m_battleResult.m_getItems)
            {
                m_awardList.Add(new Award() { type = E_AwardType.Item, id = itemID, count = 1});
            }
        }

        // 游戏币
        if (m_battleLog.m_battleResult.m_money > 0)
        {
            m_awardList.Add(new Award() { type = E_AwardType.Money, count = m_battleLog.m_battleResult.m_money });
        }

        // AP
        if (m_battleLog.m_battleResult.m_restoreAP > 0)
        {
            m_awardList.Add(new Award() { type = E_AwardType.AP, count = m_battleLog.m_battleResult.m_restoreAP });
        }

        // BP
        if (m_battleLog.m_battleResult.m_restoreBP > 0)
        {
            m_awardList.Add(new Award() { type = E_AwardType.BP, count = m_battleLog.m_battleResult.m_restoreBP });
        }

        // 爬塔点数
        if (m_battleLog.m_battleResult.m_towerScore > 0)
        {
            m_awardList.Add(new Award() { type = E_AwardType.TowerScore, count = m_battleLog.m_battleResult.m_towerScore});
        }

        for (int i = 0; i < m_awardList.Count; ++i)
        {
            // Each row is created 100 units below its target and tweens up over 0.3 s. Row i
            // targets y = -50·i, so row 2 starts at -200 and ends at -100.
            Transform awdTrans = MonoUtil.CreatePrefab(m_awardTrans.gameObject, "Award", m_awardPanel.transform, new Vector3(0.0f, -100 + i * -50.0f, 0.0f));
            awdTrans.gameObject.SetActive(true);
            awdTrans.GetComponent<UIBattleAward>().SetAward(m_awardList[i]);

            TweenPosition.Begin(awdTrans.gameObject, 0.3f, new Vector3(0.0f, i * -50.0f, 0.0f));
            // From the third row on, the panel springs to y = (i - 1)·50 + 80, moving 50 per row
            // as the rows do; i = 2 gives 130 and i = 3 gives 180.
            if (i > 1) SpringPanel.Begin(m_awardPanel.gameObject, new Vector3(0.0f, (i - 1) * 50f + 80.0f, 0.0f), 13f);

            // Half a second between rows, so n awards take about n·0.5 s before the collider comes
            // back.
            yield return new WaitForSeconds(0.5f);
        }

        m_awardCollider.enabled = true;
    }

	public void OnOK()
	{
        StartCoroutine(EndBattleProcess());
	}

    IEnumerator EndBattleProcess()
    {
        bool waiting = false;

        // Battles without m_isServerBattle skip every reward screen and finish at once.
        if (!m_battleLog.m_isServerBattle)
        {
            MenuBattleResultPVE.FinishBattle();
            yield break;
        }
        else if (m_battleLog.m_battleResult.m_winner == 0) // 胜利
        {
			int levelBefore = m_battleLog.m_init.m_playerLv;
			// The level after the fight is recomputed from the starting experience plus the
			// experience gained.
			int levelNow = PlayerInfo.GetLevelByExp(m_battleLog.m_init.m_playerExp + m_battleLog.m_battleResult.m_experience);

			// The level-up animation plays only when the computed level rose and is not above the
			// live profile level, or when there is no local player.
			if (Singleton<PlayerInfoManager>.ins.LocalPlayer == null 
			    || levelNow <= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
			{
				if (levelNow > levelBefore)
				{
					waiting = true;
					Singleton<MenuPlayerLevelUpAnim>.ins.Show(levelBefore, levelNow, () =>
					{
						waiting = false;
					});
				}
			}
			
			// Polls once per frame until the animation's callback clears waiting. If no animation
			// was started, waiting is already false and the loop exits at once.
			while (waiting)
			{
				yield return null;
			}

			List<MaidInfo> maidsBefore = new List<MaidInfo>();
			List<MaidInfo> maidsAfter  = new List<MaidInfo>();
			// The two lists are filled in step, so index i in both refers to the same maid.
			GetLevelUpMaidList(ref maidsBefore, ref maidsAfter);
			if (maidsBefore.Count > 0)
			{
				waiting = true;
				Singleton<MenuMaidLevelUpAnim>.ins.Show(maidsBefore, maidsAfter, () =>
				{
					waiting = false;
				});
			}

			while (waiting)
			{
				yield return null;
			}

			maidsBefore = new List<MaidInfo>();
			maidsAfter = new List<MaidInfo>();
			GetEvolveMaidList(ref maidsBefore, ref maidsAfter);
			if (maidsBefore.Count > 0)
			{
				waiting = true;
				Singleton<MenuEvolveAnim>.ins.Show(maidsBefore, maidsAfter, () =>
				{
					waiting = false;
				});
			}
			
			while (waiting)
			{
				yield return null;
			}
        }

        // 打倒直接获得的女仆（使魔）
        if (m_battleLog.m_battleResult.m_combineMaid != null && m_battleLog.m_battleResult.m_combineMaid.Length > 0)
        {
            Singleton<MenuGetMaid>.ins.Show(m_battleLog.m_battleResult.m_combineMaid);
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count >= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxMaidCount)
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_MaidCountLimitHint"), string.Empty, UIWidget.Pivot.Center, null);
            }

            waiting = true;
            Singleton<MenuSummonAnim>.ins.Show(m_battleLog.m_battleResult.m_combineMaid, string.Empty, () =>
                {
                    waiting = false;
                });
        }

        // Waits until the summon callback has fired and the get-maid menu is no longer shown.
        while (waiting || Singleton<MenuGetMaid>.ins.IsShown)
        {
            yield return null;
        }

		// If there are catchable maids, the battle and result menus are hidden and control passes
		// to the catch menu, along with the held counts of items 41 and 40 and the battle result.
		// Otherwise the battle is finished.
		if (m_battleLog.m_battleResult.m_getMaids.Length > 0)
		{
            int bigCount = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(41);
            int smallCount = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(40);

			Singleton<MenuBattle>.ins.Hide();
			Singleton<MenuBattleResultPVE>.ins.Hide();
            Singleton<MenuMaidCatch>.ins.Show(m_battleLog.m_battleResult.m_getMaids, bigCount, smallCount, m_battleLog.m_battleResult);
		}
		else
		{
			MenuBattleResultPVE.FinishBattle();
		}
    }

    void GetLevelUpMaidList(ref List<MaidInfo> maidsBefore, ref List<MaidInfo> maidsAfter)
    {
        maidsBefore.Clear();
        maidsAfter.Clear();

        // Compares against the copy kept by the battle prepare menu, not against this class's
        // data. Both lists stay empty when that copy or the local player is missing.
        if (Singleton<MenuBattlePrepare>.ins.m_maidsBeforeBattle == null || Singleton<PlayerInfoManager>.ins.LocalPlayer == null)
        {
            return;
        }

        foreach (var maidBefore in Singleton<MenuBattlePrepare>.ins.m_maidsBeforeBattle)
        {
            // Pairs each copied maid with the live maid of the same ID and keeps the pair when the
            // level went up.
            MaidInfo maidAfter = Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find(x => x.id == maidBefore.id);
            if (maidAfter.lv > maidBefore.lv)
            {
                maidsBefore.Add(maidBefore);
                maidsAfter.Add(maidAfter);
            }
        }
    }

    void GetEvolveMaidList(ref List<MaidInfo> maidsBefore, ref List<MaidInfo> maidsAfter)
    {
        maidsBefore.Clear();
        maidsAfter.Clear();

        if (Singleton<MenuBattlePrepare>.ins.m_maidsBeforeBattle == null || Singleton<PlayerInfoManager>.ins.LocalPlayer == null)
        {
            return;
        }

        foreach (var maidBefore in Singleton<MenuBattlePrepare>.ins.m_maidsBeforeBattle)
        {
            MaidInfo maidAfter = Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find(x => x.id == maidBefore.id);
            // Same pairing as GetLevelUpMaidList, but the pair is kept when form increased.
            if (maidAfter.form > maidBefore.form)
            {
                maidsBefore.Add(maidBefore);
                maidsAfter.Add(maidAfter);
            }
        }
    }

    /// <summary>
    /// Collects each configured PVE chip ID whose held count reaches requireChips. For example,
    /// with requireChips 5, a count of 5 qualifies and 4 does not. Returns an empty array when
    /// there is no local player.
    /// </summary>
    int[] GetPVEChipsForSummon()
    {
        List<int> chipList = new List<int>();
        PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        if (player == null)
        {
            return chipList.ToArray();
        }

        foreach (var chipConf in StaticConfigure.ins.pveChips)
        {
            if (player.GetItemCount(chipConf.pveChipID) >= chipConf.requireChips)
            {
                chipList.Add(chipConf.pveChipID);
            }
        }
        return chipList.ToArray();
    }

    void OnGacha()
    {
        Singleton<MenuGacha>.ins.Show(null);
    }

    void OnSoulUpgrade()
    {
        Singleton<MenuMaidStrengthen>.ins.Show();
    }
}
