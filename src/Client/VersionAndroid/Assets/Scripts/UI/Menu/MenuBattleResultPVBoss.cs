/*
 * Shows the boss-battle result menu and tears the battle scene down when the player leaves it;
 * BossBoxInfo holds one reward entry. Show must run before the controller is used, since it
 * displays the menu and then fetches and initializes the controller with the battle log.
 * FinishBattle destroys the battle manager and unloads the battle menus, hidden behind a black
 * fade.
 */
using UnityEngine;

public class BossBoxInfo
{
	public string name = string.Empty;
	public EBossReward type;
	public string icon = string.Empty;
	public long id;
	public int amount;
	public int quality;
}

/// <summary>
/// Result in pvBoss battle
/// </summary>
public class MenuBattleResultPVBoss : MenuBase<MenuBattleResultPVBoss>
{
	#region Properties

	#region IMenu implements	
	public override bool IsFullScreen
	{
		get { return false; }
	}
	#endregion
	
	#region fields
	public UIMenuBattleResultPVBoss  m_menuCtrl;
	#endregion
	
	#endregion
	
	#region Methods
	public void Show(BattleLog battleLog )
	{
		this.Show(true);
		// Controller is read only after Show(true), and is cast to the boss result controller
		// before use.
		m_menuCtrl = Controller as UIMenuBattleResultPVBoss;
		m_menuCtrl.Initialize(battleLog);
	}

	static void DoFinishBattle()
	{
		GameObject.Destroy( BattleManager.ins.gameObject );

		MenuBattle.ins.Unload();
		MenuBattlePrepare.ins.Unload();
		MenuBattlePrepareLadder.ins.Unload();
		MenuBattleResultPVBoss.ins.Unload();
		MenuBattleResultPVP.ins.Unload();
		MenuBattleResultLadder.ins.Unload();
		MenuMaidCatch.ins.Unload();
	}

	public static void FinishBattle()
	{
		// If the screen is already black, teardown runs at once and no fade-out is started here.
		if( MenuBlackScreen.ins.IsShown )
		{
			DoFinishBattle();
		}
		else
		{
			MenuBlackScreen.ins.FadeIn( Color.black, ()=>{
				DoFinishBattle();
				MenuBlackScreen.ins.FadeOut();
			}, false );
		}
	}
	#endregion	
}
