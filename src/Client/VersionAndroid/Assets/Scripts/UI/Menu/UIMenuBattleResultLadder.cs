/*
 * Fills the ladder battle result screen from a battle log and routes its buttons. Initialize picks
 * the victory or defeat tab from the winner field, then writes the enemy-name and score lines and
 * plays a win or lose animation. Input stays blocked until that animation's callback reopens it.
 * The enemy name comes from the shared last-PVP-enemy record, and the item name comes from static
 * item config. The OK button hands teardown to the PVE result menu's FinishBattle.
 */
using UnityEngine;

/// <summary>
/// BattleResult Ladder
/// </summary> 
public class UIMenuBattleResultLadder : MenuRootController
{
	#region Internal fields
	public UITabPage	m_tabVictory;
	public UITabPage	m_tabDefeat;
	// 胜利动画 失败动画
	public UIAnimController m_winAnim;
	public UIAnimController m_loseAnim;

	public UILabel		m_lbVictory1;
	public UILabel		m_lbVictory2;
	public UITexture	m_texVictory2;

	public UILabel		m_lbDefeat1;
	public UILabel		m_lbDefeat2;
	public GameObject   m_over10RoundsObj;

	public GameObject	m_goBtnGacha;
	public GameObject	m_goStrengthen;
	BattleLog m_battleLog; //save log 

	#endregion

	#region Internal methods
	// Called just after constructor
	//在构造方法之后调用
	public void Initialize( BattleLog battleLog )
	{
		m_battleLog = battleLog;
		// Input is blocked here and only reopened by the animation callback passed to Play below.
		MenuBattleResultLadder.ins.BlockInput(); //動畫執行的時後 不允許操作介面
		// win or defeat
		if (m_battleLog.m_battleResult.m_winner==(int)E_Winner.player)
		{
			m_tabVictory.isChecked = true;
			m_tabDefeat.isChecked = false;

			if( BattleProxy.s_lastPVPEnemy != null )
			{	
				m_lbVictory1.text = string.Format( Localization.instance.Get("BTL_VictoryAgainst"), BattleProxy.s_lastPVPEnemy.sName );
			}
			else
			{
				m_lbVictory1.text = Localization.instance.Get("BTL_Victory");
			}
			
			int score = m_battleLog.m_battleResult.m_pvpScore;
			if( m_battleLog.m_battleResult.m_pvpItems == null || m_battleLog.m_battleResult.m_pvpItems.Length<1 )
			{
				m_lbVictory2.text = string.Format(Localization.instance.Get("BTL_LadderScoreUp"),score);
			}
			else
			{
				// Only the first item in the list is named in the text; any others are not shown.
				int itemID = m_battleLog.m_battleResult.m_pvpItems[0];
				ItemConfigure item = StaticConfigure.ins.items.Find( x=>x.ItemId==itemID );
				if( item != null )
				{
					m_lbVictory2.text = string.Format(Localization.instance.Get("BTL_LadderScoreUpByItem"), Localization.instance.Get(item.ItemName), score);
				}
				else
				{
					// Unknown item ids fall back to a raw label; id 42 becomes "item_42".
					m_lbVictory2.text = string.Format(Localization.instance.Get("BTL_LadderScoreUpByItem"),"item_"+itemID,score);
				}
			}

			// The gacha and strengthen shortcuts are hidden on victory and shown only on defeat.
			m_goBtnGacha.SetActive(false);
			m_goStrengthen.SetActive(false);

			m_winAnim.Play(MenuBattleResultLadder.ins.OpenInput);
		}
		else
		{
			m_tabVictory.isChecked = false;
			m_tabDefeat.isChecked = true;
			
			// A defeat log with 10 or more rounds turns on the over-10-rounds marker.
			if (m_battleLog.m_roundList.Count >= 10)
			{
				m_over10RoundsObj.SetActive(true);
			}

			if( BattleProxy.s_lastPVPEnemy != null )
			{
				m_lbDefeat1.text = string.Format( Localization.instance.Get("BTL_DefeatedBy"), BattleProxy.s_lastPVPEnemy.sName );
			}
			else
			{
				m_lbDefeat1.text = Localization.instance.Get("BTL_Defeated");
			}

			// The score is negated for the defeat text, so a stored -15 is shown as 15.
			int score = -m_battleLog.m_battleResult.m_pvpScore;
			if( m_battleLog.m_battleResult.m_pvpItems==null || m_battleLog.m_battleResult.m_pvpItems.Length<1 )
			{
				m_lbDefeat2.text = string.Format(Localization.instance.Get("BTL_LadderScoreDown"),score);
			}
			else
			{
				int itemID = m_battleLog.m_battleResult.m_pvpItems[0];
				ItemConfigure item = StaticConfigure.ins.items.Find( x=>x.ItemId==itemID );
				if( item != null )
				{
					m_lbDefeat2.text = string.Format(Localization.instance.Get("BTL_LadderScoreDownByItem"), Localization.instance.Get(item.ItemName), score);
				}
				else
				{
					m_lbDefeat2.text = string.Format(Localization.instance.Get("BTL_LadderScoreDownByItem"),"item_"+itemID,score);
				}
			}

			m_goBtnGacha.SetActive(true);
			m_goStrengthen.SetActive(true);
			m_loseAnim.Play(MenuBattleResultLadder.ins.OpenInput);
		}	
	}

	// On click add-friend button 
	//当“添加朋友”button的点击事件发生之后
	void OnFriend( GameObject go )
	{
		if( BattleProxy.s_lastPVPEnemy != null )
		{	
			UIMenuFriendDetail.SendFriendRequest( BattleProxy.s_lastPVPEnemy.nDBID );
		}
		else
		{
			// With no recorded enemy, no request is sent and only the apply-OK message is shown.
			MenuMessageBox.ins.Show(Localization.instance.Get("FRND_ApplyOK"));
		}
	}

	// On gacha button clicked
	void OnGacha()
	{
		MenuGacha.ins.Show(null);
	}
	
	void OnSoulUpgrade()
	{
		MenuMaidStrengthen.ins.Show();
	}

	void OnOK()
	{
		// Leaving the screen goes through the PVE result menu's FinishBattle.
		MenuBattleResultPVE.FinishBattle();
	}
	#endregion
}
