/*
 * Lets the player view and edit three spell texts. OpenMenu refuses while the local player's
 * tutorial index is 2 or less and names the tutorial section and level that unlock it; otherwise
 * it shows the player info menu. UIMenuSpell fills its labels from the player details and opens an
 * input box for each slot. It writes trimmed text back into the shared player details and runs the
 * Show callback on back only if something changed.
 */
using UnityEngine;

// Lobby：咒语菜单。
public class MenuSpell : MenuBase<MenuSpell>
{
	public UIMenuSpell m_menuCtrl;

	public static bool OpenMenu(string param)
	{
		PlayerInfo p = PlayerInfoManager.ins.LocalPlayer;
		// A null local player skips the lock check.
		if (p != null && p.profile.tutorialIndex <= 2)
		{
			int tutorialID = TutorialManager.ins.TutorialsBeforeMission[2].m_id;
			var conf = StaticConfigureExtension.Find(
				StaticConfigure.ins.tutorials,
				x => x.section == tutorialID);
			MenuMessageBox.ins.Show(
				string.Format(Localization.instance.Get("LOBBY_LockHintMission"),
				              Localization.instance.Get(conf.sectionName), 
				              conf.unlockLv)
				);
			return false;
		}
		MenuPlayerInfo.ins.Show(true, true);
		return true;
	}

	public void Show(System.Action onUpdated)
	{
		Show(true);
		m_menuCtrl = Controller as UIMenuSpell;
		m_menuCtrl.Initialize(onUpdated);
	}
}

// Lobby：设置咒语界面。
public class UIMenuSpell : MenuRootController
{
	#region 常量。

	private const int SPELL_MAX_CHARS = 16;

	#endregion

	#region 实例变量。

	private System.Action m_onUpdated;

	private bool m_isUpdated = false;

	#endregion

	#region Unity变量。

	public UILabel[] m_lbSpells = new UILabel[3];

	#endregion

	#region 外部调用函数。

	public void Initialize(System.Action onUpdated)
	{
		m_onUpdated = onUpdated;
		// 读取玩家数据，由于玩家已经可以登陆，数据一定存在。
		string[] spells = PlayerInfoManager.ins.PlayerDetails.Spells;
		for (int i = 0; i < spells.Length; ++i)
			m_lbSpells[i].text = spells[i];
	}

	#endregion

	#region 内部函数。

	#region 事件处理。

	private void OnBack(GameObject go)
	{
		Unload();
		// The callback runs at most once per Initialize, because it is cleared after use, and only
		// if a spell was edited.
		if (m_isUpdated && m_onUpdated != null)
		{
			m_onUpdated();
			m_onUpdated = null;
		}
	}

	private void OnSpell0(GameObject go)
	{
		var spells = PlayerInfoManager.ins.PlayerDetails.Spells;
		MenuInputBox.ins.Show(spells[0], string.Empty, SPELL_MAX_CHARS, 0, OnSpellUpdated);
	}

	private void OnSpell1(GameObject go)
	{
		var spells = PlayerInfoManager.ins.PlayerDetails.Spells;
		MenuInputBox.ins.Show(spells[1], string.Empty, SPELL_MAX_CHARS, 1, OnSpellUpdated);
	}

	private void OnSpell2(GameObject go)
	{
		var spells = PlayerInfoManager.ins.PlayerDetails.Spells;
		MenuInputBox.ins.Show(spells[2], string.Empty, SPELL_MAX_CHARS, 2, OnSpellUpdated);
	}

	/// <summary>
	/// index is the slot number that OnSpell0 to OnSpell2 pass to MenuInputBox, so it picks which
	/// slot and label change. The label rereads Spells, so it shows what that property yields after
	/// the write.
	/// </summary>
	private void OnSpellUpdated(int index, string message)
	{
		// NOTE: 客户端实际存储内容前去首位空白符。
		message = message.Trim();

		// 通过m_spells确保界面发生修改。
		PlayerInfoManager.ins.PlayerDetails.m_spells[index] = message;

		m_lbSpells[index].text = PlayerInfoManager.ins.PlayerDetails.Spells[index];
		m_isUpdated = true;

		// 任务修改咒语。
		ExecuteKnockKnockMission.ModifyOnceBarrage();
	}

	#endregion

	#endregion
}
