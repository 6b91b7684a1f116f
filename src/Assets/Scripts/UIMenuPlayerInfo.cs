/*
 * Fills the player-info screen from the local player, the cached player details and the cached
 * friend list, and its button handlers open other menus. Signature or spell edits mark the data as
 * changed, and OnBack then sends the details to the server when online. Initialize reads
 * PlayerDetails, so the details must be set before it runs, as MenuPlayerInfo does.
 */
using UnityEngine;

public class UIMenuPlayerInfo : MenuRootController
{
	public UITexture     m_texPlayer;
	public UILabel       m_lbPlayerName;
	public UILabel       m_lbPlayerLevel;
	public UILabel       m_lbAlchemyLevel;
	public UILabel       m_lbSignature;
	public UILabel       m_lbMaidCount;
	public UILabel       m_lbFriendCount;
	public UILabel       m_lbPVPHistory;
	public UILabel       m_lbCombineCountdown;
	public UIButtonLock  m_btnLock;

	public GameObject    m_objGiftCode;

	/// <summary>
	/// Set by signature or spell edits; OnBack checks it to skip the save request when nothing
	/// changed.
	/// </summary>
	bool m_isDataChanged;

	public void Initialize(bool openSpellEditor)
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;

		UIRolePhoto512.SetTexture(this.m_texPlayer, player.profile.career, NPCExpression.Common);
		m_lbPlayerName.text    = player.profile.name;
		m_lbPlayerLevel.text   = Localization.instance.Get("PINFO_PlayerLevel") + " " + player.profile.lv;
		m_lbAlchemyLevel.text  = Localization.instance.Get("PINFO_AlchemyLevel") + " " + player.profile.AlchemyLevel();
		m_lbSignature.text     = Singleton<PlayerInfoManager>.ins.PlayerDetails.Signature;
		m_lbMaidCount.text     = player.maidList.Count + "/" + player.profile.MaxMaidCount;
		// The friend limit comes from the config row whose level equals the player level clamped
		// to 1..MaxLevel; for example, level 0 uses the level-1 row.
		m_lbFriendCount.text   = UITabFriendList.s_friendInfos.Count + "/" + (StaticConfigure.ins.playerLevels.Find(x => x.level == Mathf.Clamp(player.profile.lv, 1, PlayerInfo.MaxLevel)).maxFriend);
		m_lbPVPHistory.text    = string.Format(Localization.instance.Get("PINFO_PVPBattleHistory"), player.profile.pkWin, player.profile.pkLose);

		// The countdown ends seven days after dtLastSCTime.
		UICountdown.AttachTo(m_lbCombineCountdown.gameObject).Set(player.profile.dtLastSCTime.AddDays(7));

		if (null != m_objGiftCode)
		{
			// The gift-code entry shows only when the config flag is nonzero; this is skipped when
			// no object is assigned.
			m_objGiftCode.SetActive(StaticConfigure.ins.playerAttr.isOpenGiftCode != 0);
		}

		if(openSpellEditor)
		{
			OnSpell();
		}
	}

	void OnBack(GameObject go)
	{
		// The menu unloads first; the save request that follows has no callback, so closing does
		// not wait for it.
		Unload();

		if(MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local && m_isDataChanged)
		{
			SimpleJson.JsonObject jsonRequest = new SimpleJson.JsonObject();
			jsonRequest.Add("tsukkomi", Singleton<PlayerInfoManager>.ins.PlayerDetails.tsukkomi);
			jsonRequest.Add("signature", Singleton<PlayerInfoManager>.ins.PlayerDetails.signature);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.setPlayerDetails", jsonRequest, E_SignalType.OnPlayerDetails);
		}
	}

	void OnSignature(GameObject go)
	{
		Singleton<MenuInputBox>.ins.Show(Singleton<PlayerInfoManager>.ins.PlayerDetails.Signature, string.Empty, 25, OnSkignatureUpdated);
	}

	void OnSkignatureUpdated(string message)
	{
		// Trimmed before storing, so a whitespace-only entry is saved as empty.
		Singleton<PlayerInfoManager>.ins.PlayerDetails.Signature = message.Trim();
		m_lbSignature.text = Singleton<PlayerInfoManager>.ins.PlayerDetails.Signature;
		m_isDataChanged = true;
	}

	void OnSpell()
	{
		// The delegate given to the spell menu marks the data as changed, so spell edits are saved
		// on back.
		Singleton<MenuSpell>.ins.Show(delegate { m_isDataChanged = true; });
	}

	void OnSetting()
	{
		Singleton<MenuSetting>.ins.Show(null);
	}

	void OnRanking()
	{
		Singleton<MenuRanking>.ins.Show(12);
	}

	void OnBatchDownload()
	{
		Singleton<MenuBatchDownload>.ins.Show();
	}
	
	void OnOpenCDKey()
	{
		Singleton<MenuCDKey>.ins.Show(null);
	}
}
