/*
 * Wraps the mission menu: it shows the UIMenuMission controller for a mission, remembers the last
 * mission ID so the parameterless Show reopens it, sets the OK button, hint and lock tabs, and
 * splits localized chapter and section names into labels.
 */
using UnityEngine;

/// <summary>
/// 任务菜单
/// </summary>
public class MenuMission : MenuBase<MenuMission>
{
	/// <summary>
	/// Static, so it is shared by every instance; it stays -1 until Show(int) runs, and Show()
	/// passes it on as is.
	/// </summary>
	static int s_lastMissionID = -1;

	public UIMenuMission m_menuCtrl;

    public static bool OpenMenu(string param)
    {
        Singleton<MenuTutorial>.ins.Show();
        return true;
    }

    public void Show(int missionID)
	{
		s_lastMissionID = missionID;

		Show(true);
		m_menuCtrl = Controller as UIMenuMission;
		m_menuCtrl.Initialize(missionID);
	}
	
	public void Show()
	{
		Show(true);
		m_menuCtrl = Controller as UIMenuMission;
		m_menuCtrl.Initialize(s_lastMissionID);
	}

	public void SetMissionState(bool buttonEnable, string bubbleText, bool isLocked, string lockText)
	{
		// Does nothing while the menu is hidden or before a Show call has set the controller.
		if (!IsShown || m_menuCtrl == null)
		{
			return;
		}
		
		UIButtonState.AttachTo(m_menuCtrl.m_btnOKTrans.gameObject).WidgetsEnable(buttonEnable);
		m_menuCtrl.m_lbHintText.text = bubbleText;

		// Exactly one of the hint and lock tabs ends up checked.
		if (isLocked)
		{	
			m_menuCtrl.m_tabHint.isChecked = false;
			m_menuCtrl.m_tabLock.isChecked = true;
		}
		else
		{
			m_menuCtrl.m_tabHint.isChecked = true;
			m_menuCtrl.m_tabLock.isChecked = false;
		}
		m_menuCtrl.m_lbLock.text = lockText;
	}
	
	//设置当前章节标签
	public static void SetChapterLabels(UILabel lbChapterCount, UILabel lbChapterName, string chapterName)
	{
		string s = Localization.instance.Get(chapterName);
		// Splits at the first underscore, else at the first space: "3_Forest" gives count "3" and
		// name "Forest". With neither separator the count is blanked and the whole string becomes
		// the name.
		int splitPos = s.IndexOf('_');
		if (splitPos == -1)
			splitPos = s.IndexOf(' ');
		if (splitPos == -1)
		{
			if (lbChapterCount != null)
			{
				lbChapterCount.text = string.Empty;
			}
			if (lbChapterName != null)
			{
				lbChapterName.text = s;
			}
			return;
		}
		if (lbChapterCount != null)
		{
			lbChapterCount.text = s.Substring(0, splitPos);
		}
		if (lbChapterName != null)
		{
			// A separator in the last position leaves the name empty.
			if (splitPos == s.Length - 1)
			{
				lbChapterName.text = string.Empty;
			}
			else
			{
				lbChapterName.text = s.Substring(splitPos + 1);
			}
		}
	}

	/// <summary>
	/// (ex 标签前面前面的过滤)
	/// </summary>
	public static void SetSectionLabel(UILabel lbSectionName, int section, string sectionName)
	{
		if (lbSectionName != null)
		{
			// Section 0 blanks the label; section 2 gives "EP2. " followed by the localized name.
			if (section != 0)
				lbSectionName.text = "EP" + section + ". " +Localization.instance.Get(sectionName);
			else
				lbSectionName.text = string.Empty;

		}
		
	}
}
