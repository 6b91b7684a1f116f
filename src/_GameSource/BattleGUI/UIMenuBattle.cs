/*
 * Drives the battle screen. InitBattleUnits sets the background and its effect, lays out both
 * teams, restores speed-up, starts the music and prepares the item bar. UpdateTeamBaseHP totals
 * team 1's health, and UpdateItemBar then adds damage against that total. The base total must
 * therefore be taken before damage is reported. Horizontal drags switch speed-up on or off.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMenuBattle : MenuRootController {
	//----------------------------------------------------------------------

	public Transform m_effectRootMe = null;
	public Transform m_effectRootFoe = null;
	public UIGrid	m_myUnitsGrid	 = null;
	public UIGrid	m_enemyUnitsGrid = null;
	public UIPanel	m_skillPanel	 = null;
	public UISprite m_frontSprite	 = null;
	public UISprite m_frontResultSprite = null;

	public UIBattleItemBar  m_attackerItemBar = null;
	public UITexture[]      m_itemIcons;

	public UITexture m_texBG = null;

	public UISprite m_spSpeedUp = null;

	public UILabel m_lbRound = null;

	private BattleLog  m_battleLog = null;

	private int m_teamTotalBaseHP = 0;	// 战斗刚开始时攻击方全部女仆的生命值之和
	private int m_teamTotalLostHP = 0;	// 战斗中攻击方女仆损失的HP之和

	public bool m_canSpeedup = true;

	public void InitBattleUnits( BattleLog battleLog , long myPlayerID )
	{
		//----------------------------------------

		m_battleLog = battleLog;
		
		if (!string.IsNullOrEmpty( battleLog.m_BGPath ))
		{
			UIBGTexture.SetTexture( m_texBG , battleLog.m_BGPath );
			// The effect prefab is optional; it is looked up as "efx_" plus the background path
			// and created only when it exists.
			GameObject effPrefab = Resources.Load("Background/efx_" + m_battleLog.m_BGPath) as GameObject;
			if( effPrefab != null )
				MonoUtil.CreatePrefab( effPrefab , "efx_" + m_battleLog.m_BGPath , m_texBG.cachedTransform.parent );
		}

		// 初始化左右女仆
		_InitBattleUnits( m_battleLog.m_init.Team1Units , m_myUnitsGrid    , null                   );
		_InitBattleUnits( m_battleLog.m_init.Team2Units , m_enemyUnitsGrid , m_battleLog.m_foePRS );
		
		// 加速战斗标记
		m_canSpeedup = true;
		// Reapplies the speed setting left over from the last battle.
		Singleton<MenuBattle>.ins.SetSpeedUp( Singleton<MenuBattle>.ins.m_lastSpeedFlag );
		
		// 战斗音乐
		if (!string.IsNullOrEmpty( battleLog.m_BGM ))
		{
			MonoSingleton<AudioManager>.ins.PlayBGM( battleLog.m_BGM );
		}
		else
		{
			MonoSingleton<AudioManager>.ins.PlayBGM( "BGM_Battle" );
		}

		//----------------------------------------

		if( m_battleLog.m_hideItemBar && 
			Singleton<PlayerInfoManager>.ins.MissionEngine != null
			)
		{
			// With a hidden item bar and an active mission, the bar is shown only after mission
			// 15; a hidden bar with no mission engine still takes the branch below.
			m_attackerItemBar.gameObject.SetActive( Singleton<PlayerInfoManager>.ins.MissionEngine.GetMissionId() > 15 );
		}
		else
		{
			m_teamTotalLostHP = 0;
				BattleInitTeam team = m_battleLog.m_init.m_team1Init;
				// Icons load only when there are exactly four item slots. A slot gets its icon
				// when its item has a config, a non-zero id and an amount above zero.
				if( team.m_battleItem != null && team.m_battleItem.Length == 4 )
				{
					for( int i=0;i<4;++i )
					{
						ItemConfigure itemCfg = StaticConfigure.ins.items.Find( x => x.ItemId == (uint)team.m_battleItem[i] );
						if( itemCfg != null && team.m_battleItem[i] != 0 && team.m_itemAmount[i] > 0 )
						{
							UIItemIcon96.SetTexture( m_itemIcons[i] , itemCfg.ItemIcon );
						}
					}
				}
		}
	}

	public void UpdateTeamBaseHP()
	{
		if( m_battleLog.m_hideItemBar )
		    return;

		m_teamTotalBaseHP = 0;
		foreach (var unit in m_battleLog.m_init.Team1Units)
		{
			m_teamTotalBaseHP += unit.GetState<BUS_Replay>().CurHealth;
		}
	}

	public void UpdateItemBar( int curDamage )
	{
		if( m_battleLog.m_hideItemBar )
			return;

		m_teamTotalLostHP += curDamage;
		// The bar shows the remaining share of base HP; for example, base 1000 and lost 250 give
		// 0.75, and a loss of 1100 clamps to 0.
		m_attackerItemBar.m_hpRate = Mathf.Clamp01( (float)(m_teamTotalBaseHP - m_teamTotalLostHP) / m_teamTotalBaseHP );
	}

	public void UpdateRound( int curRound )
	{
		// The round limit is fixed at 10, so round 3 shows "3/10".
		m_lbRound.text = curRound + "/" + 10;
	}

	//----------------------------------------

	private static int[] s_posArray = new int[]{ 4 , 2 , 1 , 3 , 5 };

	/// <summary>
	/// Grid slot i shows the unit whose m_position equals s_posArray[i]; for example, slot 0 shows
	/// position 4 and slot 2 shows position 1.
	/// </summary>
	private static void _InitBattleUnits( List<BattleUnit> units , UIGrid grid , BattleUnitPRS[] prses )
	{
		Transform gridTrans = grid.transform;

		// The grid is forced to exactly five children, one per slot.
		MonoUtil.SetChildCount( gridTrans , null , 5 );

		for ( int i = 0 ; i < 5 ; ++i ) {
			Transform unitTrans = gridTrans.GetChild( i );
			UIBattleUnit uiBU = unitTrans.GetComponent<UIBattleUnit>();

			BattleUnit unit = units.Find( x => x.m_position == s_posArray[i] );

			if ( unit != null )
			{
				// Team 1 gets null here, so it always uses the default layout; enemies use a
				// layout entry only when one matches the unit's guid.
				BattleUnitPRS prs = prses == null ? null : 
									prses.Find( x => x.id == unit.m_guid );

				// Each custom part applies only when present, so a missing root position leaves
				// the slot where it already was.
				if( prs != null )
				{
					// 自定义坐标
					if( prs.m_rootPos != null )
						unitTrans.localPosition = new Vector3( prs.m_rootPos[0], prs.m_rootPos[1], prs.m_rootPos[2] );
					if( prs.m_texturePos != null )
						uiBU.m_texMaid.cachedTransform.localPosition = new Vector3( prs.m_texturePos[0], prs.m_texturePos[1], prs.m_texturePos[2] );
					if( prs.m_textureScl != null )
						uiBU.m_texMaid.cachedTransform.localScale    = new Vector3( prs.m_textureScl[0], prs.m_textureScl[1], prs.m_textureScl[2] );
					if( prs.m_barPos     != null )
					    uiBU.m_barTrans.localPosition = new Vector3( prs.m_barPos[0], prs.m_barPos[1], prs.m_barPos[2] );
				}
				else
				{
					// 默认坐标
					unitTrans.localPosition = new Vector3( i * grid.cellWidth , 0f , 0f );
				}

				uiBU.Init( unit );
				BUS_Replay.AttachTo( unit , uiBU );
			}
			else {
				// Empty slots still get their default position and are then hidden.
				unitTrans.localPosition = new Vector3( i * grid.cellWidth , 0f , 0f );
				uiBU.Hide();
			}
		}
	}


	void OnDrag( Vector2 delta )
	{
		if( !m_canSpeedup )
			return;
		// Drags of more than 5 pixels to the right enable speed-up and more than 5 to the left
		// disable it; smaller movements are ignored.
		if( delta.x > 5.0f )
			Singleton<MenuBattle>.ins.SetSpeedUp( true );
		else if( delta.x < -5.0f )
			Singleton<MenuBattle>.ins.SetSpeedUp( false );
	}

	//----------------------------------------------------------------------

}
