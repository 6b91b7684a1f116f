/*
 * Fills the PVP result panel from a battle log. Initialize blocks input until the win or lose
 * animation ends and picks the victory or defeat tab. Its texts name the last PVP opponent when
 * BattleProxy holds one. On victory, the first soul fragment, if present, is shown as the won
 * chip; otherwise a chip-destroyed message appears. OnOK either fades to black, runs the summon
 * step and then finishes the battle, or finishes at once for non-server battles.
 */
using UnityEngine;

public class UIMenuBattleResultPVP : MenuRootController
{
    #region Widgets
    public UITabPage m_tabVictory;
    public UITabPage m_tabDefeat;

    public UIAnimController m_winAnim;
    public UIAnimController m_loseAnim;

    public UILabel m_lbVictory1;
    public UILabel m_lbVictory2;
    public UITexture m_texVictory2;

    public UILabel m_lbDefeat;

    public GameObject m_over10RoundsObj;

    #endregion

    private BattleLog m_battleLog;

    public GameObject m_goBtnGacha;
    public GameObject m_goStrengthen;

    public void Initialize(BattleLog battleLog)
    {
        m_battleLog = battleLog;

        Singleton<MenuBattleResultPVP>.ins.BlockInput();

        if (m_battleLog.m_battleResult.m_winner == 0) // 胜利
        {
            m_tabVictory.isChecked = true;
            m_tabDefeat.isChecked = false;

            if (m_battleLog.m_battleResult.m_soulFragment != null && m_battleLog.m_battleResult.m_soulFragment.Length > 0)
            {
                // Only the first fragment is displayed, and always with count 1.
                int chipID = m_battleLog.m_battleResult.m_soulFragment[0];
                if (BattleProxy.s_lastPVPEnemy != null)
                {
                    m_lbVictory1.text = string.Format(Localization.instance.Get("BTL_VictoryAgainst"), BattleProxy.s_lastPVPEnemy.sName);
                }
                else
                {
                    m_lbVictory1.text = Localization.instance.Get("BTL_Victory");
                }

                // For a chip ID with no config, the icon is left unchanged and the label falls
                // back to the raw ID; for example, ID 12 gives "chip_12 x 1".
                PVPMaidConfigure pvpMaidConfig = StaticConfigure.ins.pvpMaidConf.Find(x => x.id == chipID);
                if (pvpMaidConfig != null)
                {
                    UIChipIcon128.SetTexture(m_texVictory2, pvpMaidConfig.pieceIcon);
                    m_lbVictory2.text = Localization.instance.Get(pvpMaidConfig.name) + " x 1";
                }
                else
                {
                    m_lbVictory2.text = "chip_" + chipID + " x 1";
                }
            }
            else
            {
                if (BattleProxy.s_lastPVPEnemy != null)
                {
                    m_lbVictory1.text = string.Format(Localization.instance.Get("BTL_ChipDestroyed1_1"), BattleProxy.s_lastPVPEnemy.sName);
                }
                else
                {
                    m_lbVictory1.text = Localization.instance.Get("BTL_ChipDestroyed1");
                }

                m_lbVictory2.text = Localization.instance.Get("BTL_ChipDestroyed2");
            }

            // The gacha and strengthen buttons are hidden after a win and shown after a defeat.
            m_goBtnGacha.SetActive(false);
            m_goStrengthen.SetActive(false);

            m_winAnim.Play(Singleton<MenuBattleResultPVP>.ins.OpenInput);
        }
        else // 战败
        {
            m_tabVictory.isChecked = false;
            m_tabDefeat.isChecked = true;
            if (m_battleLog.m_roundList.Count >= 10)
            {
                m_over10RoundsObj.SetActive(true);
            }

            if (BattleProxy.s_lastPVPEnemy != null)
            {
                m_lbDefeat.text = string.Format(Localization.instance.Get("BTL_DefeatedBy"), BattleProxy.s_lastPVPEnemy.sName);
            }
            else
            {
                m_lbDefeat.text = Localization.instance.Get("BTL_Defeated");
            }

            m_goBtnGacha.SetActive(true);
            m_goStrengthen.SetActive(true);

            m_loseAnim.Play(Singleton<MenuBattleResultPVP>.ins.OpenInput);
        }

        // Client tutorial 20 is started for both outcomes.
        Singleton<TutorialManager>.ins.StartInClient(20);
    }

    void OnFriend(GameObject go)
    {
        // Sends a friend request to the last opponent's nDBID. With no opponent recorded, only the
        // apply-OK message box appears.
        if (BattleProxy.s_lastPVPEnemy != null)
        {
            UIMenuFriendDetail.SendFriendRequest(BattleProxy.s_lastPVPEnemy.nDBID);
        }
        else
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_ApplyOK"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
        }
    }

    void OnGacha()
    {
        Singleton<MenuGacha>.ins.Show(null);
    }

    void OnSoulUpgrade()
    {
        Singleton<MenuMaidStrengthen>.ins.Show();
    }

	void OnOK()
	{
        if (m_battleLog.m_isServerBattle)
        {
            // The summon step runs once the screen is black. The black screen is then hidden
            // directly rather than faded out.
            Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () =>
               {
                   PlaySummon();
                   Singleton<MenuBlackScreen>.ins.Hide();
               }, false);
        }
        else
        {
            MenuBattleResultPVE.FinishBattle();
        }
	}

    void PlaySummon()
    {
        // With combined maids, the battle finishes from the summon animation's callback; without
        // them, it finishes at once. A capacity hint appears when the maid list is at or above
        // MaxMaidCount.
        if (m_battleLog.m_battleResult.m_combineMaid != null && m_battleLog.m_battleResult.m_combineMaid.Length > 0)
        {
            string message = string.Empty;

            Singleton<MenuGetMaid>.ins.Show(m_battleLog.m_battleResult.m_combineMaid);
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count >= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxMaidCount)
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_MaidCountLimitHint"), string.Empty, UIWidget.Pivot.Center, null);
            }
            Singleton<MenuSummonAnim>.ins.Show(m_battleLog.m_battleResult.m_combineMaid, message, MenuBattleResultPVE.FinishBattle);
        }
        else
        {
            MenuBattleResultPVE.FinishBattle();
        }
    }
}
