/*
 * Gift-code redemption panel. Initialize stores a close callback and fills in the NPC portrait and
 * localized labels. BtnSure sends the typed code to the server, OnGetGiftByCode reports the
 * outcome, and OnExit fires the callback once before unloading.
 */
using System;
using UnityEngine;
using SimpleJson;

public class UIMenuCDKey : MenuRootController
{
	public Action m_onClose;
	
	public UILabel m_lblTitleName;
	public UITexture m_txrNPCHead;
	public UILabel m_lblSubTitleName;
	public UILabel m_lblSubTitleContent;
	public UIInput m_iptCDKey;
	public UILabel m_lblBtnText;
	public UILabel m_lblInputTips;
	
	void Awake()
	{
	}
	
	public void Initialize(Action onClose)
	{
		m_onClose = onClose;
		if(onClose == null){Debug.Log("onClose!!!");}
		UINPCIcon512.SetTexture(m_txrNPCHead, "npc_fira_1");
		
		m_lblTitleName.text = Localization.instance.Get("LOBBY_GiftCode");
		m_lblSubTitleName.text = Localization.instance.Get("FRND_SubTitleName");
		m_lblSubTitleContent.text = Localization.instance.Get("FRND_SubTitleContent");
		m_lblBtnText.text = Localization.instance.Get("FRND_BtnSure");
		m_lblInputTips.text = Localization.instance.Get("FRND_InputTips");
	}
	
	/// <summary>
	/// Empty input stops here with a message box and no request is sent; any other text, even only
	/// spaces, goes to the server as typed.
	/// </summary>
	void BtnSure()
	{
		// 检查是否为空
		if(string.IsNullOrEmpty(m_iptCDKey.text))
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_InputIsEmpty"));
			return;
		}
		
		JsonObject request = new JsonObject();
		request.Add("giftCode", m_iptCDKey.text);
		
		MonoSingleton<WWWConnect>.ins.Request("area.missionHandler.getGiftByCode", request, E_SignalType.OnGetGiftByCode, OnGetGiftByCode);
	}
	
	void OnGetGiftByCode(JsonObject data)
	{
		// 处理异常
		if(ErrorCodeExtension.StandardErrorHandler(data))
		{
			return;
		}
		
		// 领取成功
		Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_GiftCodeSuccess"));
	}
	
	void OnExit()
	{
		if(m_onClose != null)
		{
			m_onClose();
			// Cleared after the call so that a second OnExit does not run the callback again.
			m_onClose = null;
		}
		
		Unload();
	}
}
