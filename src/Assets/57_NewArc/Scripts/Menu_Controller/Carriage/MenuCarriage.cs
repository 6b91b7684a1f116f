/*
 * Entry point for the resource-plunder menu. OpenMenu checks the local player's level against the
 * configured collect level, then Show loads the menu asynchronously behind a connecting indicator
 * and initializes its controller only once loading succeeds.
 */
using SimpleJson;
using UnityEngine;

/// <summary>
/// <description>掠夺资源界面相关处理</description>
/// </summary>

public class MenuCarriage : MenuBase<MenuCarriage>
{
	public UIMenuCarriage m_menuCtrl;
	
	public static bool OpenMenu(string param)
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;

		// A null local player skips the level check, so the menu still opens.
		if (player != null && player.profile.lv < StaticConfigure.ins.playerAttr.collectLv)
		{
			Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("CRG_PlayerLevel"), StaticConfigure.ins.playerAttr.collectLv));
			return false;
		}
		
		Singleton<MenuCarriage>.ins.Show();
		return true;
	}
	
	public void Show()
	{
		Singleton<MenuConnecting>.ins.Show();
		AsyncShow(true, (success) =>
			{
				Singleton<MenuConnecting>.ins.Hide();
				
				if (!success)
				{
					Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_-2000"));
				}
				else
				{
					m_menuCtrl = Controller as UIMenuCarriage;
					m_menuCtrl.Initialize();
				}
			}
		);
	}
}
