/*
 * Runs a menu for one order activity: it lists the activity's orders, shows what the selected
 * order needs against what the player owns and what it rewards, and submits it to the server.
 * Initialize builds all three views for the first order; BtnItem switches the selection, and
 * BtnSubmit checks IsFinishOrder, snapshots the player's items, chips and profile, then sends the
 * request. GetOrderResult compares the server response with that snapshot to list the gains in a
 * result panel, and BtnSureGet or MsgSureGet then rebuild the views. Every view reads the shared
 * order list in Singleton<MenuOrder>.ins.g_orderEventInfo by position, and GetOrderEvent replaces
 * that list when the server pushes an update.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using UnityEngine;

public class UIMenuOrder : MenuRootController
{
	/// <summary>
	/// Called at most once: OnExit invokes it and then clears it before unloading the menu.
	/// </summary>
	public System.Action m_onClose;
	
	/// <summary>
	/// Parent of the order row clones, laid out by its UIGrid; m_orderListItem is the row template
	/// that RefreshOrder clones.
	/// </summary>
	public GameObject m_orderList;
	public GameObject m_orderListItem;
	/// <summary>
	/// Parent of the reward clones, which also carries a UIDraggablePanel and a UIGrid;
	/// m_rewardListItem is the template that RefreshReward clones.
	/// </summary>
	public GameObject m_rewardList;
	public GameObject m_rewardListItem;

	/// <summary>
	/// Shown only when the selected order has more than three rewards.
	/// </summary>
	public GameObject m_arrorRight;

	public UITexture m_texOrderHead;
	public UILabel m_lblOrderName;
	public UILabel m_lblNeedItem;
	public UILabel m_lblReward;
	
	/// <summary>
	/// Six fixed slots; RefreshNeedItem uses slot i for the order's i-th source, so an order may
	/// list at most six sources.
	/// </summary>
	public GameObject[] m_needItem = new GameObject[6];

	public GameObject m_info;
	public UILabel m_infoTitle;
	public UILabel m_infoText;

	public UILabel m_submitText;
	
	public GameObject m_submitResultMgr;
	public GameObject m_submitResultItem;
	
	public UIGrid m_submitResultGrid;
	
	/// <summary>
	/// Live clones for the order rows, rewards and result rows; each is destroyed and rebuilt on
	/// every refresh.
	/// </summary>
	private GameObject[] m_orderItem;
	private GameObject[] m_rewardItem;
	private GameObject[] m_submitResultItems;
	
	/// <summary>
	/// Maps a row's position (which is also its clone name) to its order id; RefreshOrder rebuilds
	/// it along with the rows.
	/// </summary>
	private List<int> m_orderIdByIndex = new List<int>();
	/// <summary>
	/// Sent as "eventId" in the submit request and used to look up m_orderConfig.
	/// </summary>
	private int m_orderActivtyId;
	/// <summary>
	/// Sent as "orderId"; m_orderIdIndex is the same order's position in the shared order list,
	/// which the submit checks and the post-result refreshes read.
	/// </summary>
	private int m_orderId;
	private int m_orderIdIndex;

	/// <summary>
	/// Activity-level texts and icon: titles, button text and info text, shared by every order in
	/// the list.
	/// </summary>
	private OrderConfigure m_orderConfig;

	/// <summary>
	/// Rows of gained rewards, rebuilt by GetOrderResult and drawn by ShowSubmitResultInfo.
	/// </summary>
	private List<SubmitResultInfo> m_submitResultInfo = new List<SubmitResultInfo>();

	//maid bag full
	private bool m_bFullMaids = false;

	/// <summary>
	/// Loaded once in Initialize and passed to every star display for maid rewards.
	/// </summary>
	private Transform m_starPref = null;
	
	//server return olds;
	private List<ItemInfo> m_itemInfoBefore = new List<ItemInfo>();
	/// <summary>
	/// Filled in BtnSubmit just before the request; GetOrderResult subtracts these amounts from the
	/// response's amounts to find what the order gave.
	/// </summary>
	private List<ChipInfo> m_chipInfoBefoer = new List<ChipInfo>();
	private ProfileInfo m_profileBefore = new ProfileInfo();

	/// <summary>
	/// The default 50 is overwritten from the player's profile in Initialize.
	/// </summary>
	private int MaidMax = 50;
	private int m_maidMaxStart = 6;


	/// <summary>
	/// One id/amount entry from the server response; a missing amount does not make parsing fail.
	/// </summary>
	[JSonSerializable]
	public class RespMaidIDCountPairs{
		[JSonMember]
		public int  id;
		[JSonMember(SuppressThrowWhenMissing=true)]
		public int	amount;
	}

	/// <summary>
	/// Parsed from the same response data as RespPlayerChange; both arrays may be absent, and only
	/// maidView is read, each entry counting as one maid.
	/// </summary>
	[JSonSerializable]
	public class RespPlayerViewChange
	{
		[JSonMember(SuppressThrowWhenMissing=true)]
		public RespMaidIDCountPairs[]    itemView;
		[JSonMember(SuppressThrowWhenMissing=true)]
		public RespMaidIDCountPairs[]    maidView;
	}


	/// <summary>
	/// Must run before the menu is used: it needs a non-empty shared order list, because the first
	/// entry becomes the selected order, and views for index 0 are built before the OnOrderEvent
	/// listener is registered.
	/// </summary>
	public void Initialize(System.Action onClose)
	{
		m_onClose = onClose;
		
		// The star prefab is loaded only on the first call, so repeated Initialize calls reuse it.
		if (null == m_starPref) {
			m_starPref = UnityEngine.Resources.Load("SceneRes/UIPreFab/Stars13", typeof(Transform)) as Transform;
		}

		MaidMax = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxMaidCount;

		m_orderActivtyId = Singleton<MenuOrder>.ins.m_orderActivityId;
		m_orderId = Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[0].id;
		m_orderIdIndex = 0;
		
		//get order list info
		m_orderConfig = StaticConfigure.ins.orderConfigures.Find(x => x.Id == m_orderActivtyId);
		// This only logs; execution continues into the label setup below, which reads the config.
		if(m_orderConfig == null)
		{
			Debug.Log("m_orderConfig == null....Error!!!");
		}
		
		m_submitResultMgr.transform.FindChild("lbl_tips").GetComponent<UILabel>().text = Localization.instance.Get("BAG_GetTips");
		// The templates are hidden so that only their clones appear in the grids, and the result
		// panel starts closed.
		m_orderListItem.SetActive(false);
		m_rewardListItem.SetActive(false);
		m_submitResultItem.SetActive(false);
		m_submitResultMgr.SetActive(false);
		
		m_lblOrderName.text = Localization.instance.Get(m_orderConfig.EventName);
		UIOrderIcon128.SetTexture(m_texOrderHead, m_orderConfig.EventIcon);
		m_lblNeedItem.text = Localization.instance.Get(m_orderConfig.RequestTitle);
		m_lblReward.text = Localization.instance.Get(m_orderConfig.RewardTitle);
		m_submitText.text = Localization.instance.Get(m_orderConfig.ConfirmButton);
		
		RefreshOrder();
		RefreshNeedItem(0);
		RefreshReward(0);
		
		// Paired with the Unregister in OnDestroy.
		Singleton<SignalSlot>.ins.Register(E_SignalType.OnOrderEvent, GetOrderEvent, false);
	}
	
	void OnDestroy()
	{
		// Without this, the signal would keep calling GetOrderEvent on a destroyed component.
		Singleton<SignalSlot>.ins.Unregister(E_SignalType.OnOrderEvent, GetOrderEvent);
	}
	
	//order item event
	void BtnItem(GameObject objGame_)
	{
		// RefreshOrder names each row clone after its position, so the name parses straight back
		// to an index: clicking clone "2" selects m_orderIdByIndex[2].
		int nSeletId = int.Parse(objGame_.name);
		m_orderIdIndex = nSeletId;
		m_orderId = m_orderIdByIndex[nSeletId];
		
		ShowSelectedItem(nSeletId);
		RefreshNeedItem(nSeletId);
		RefreshReward(nSeletId);
	}
	
	/// <summary>
	/// Rebuilds the order rows from the shared order list: one clone per order, with its completion
	/// count, name and finish mark. The selection highlight is not restored; new clones take
	/// whatever state the template has.
	/// </summary>
	void RefreshOrder()
	{
		//delete old item
		m_orderIdByIndex.Clear();
		if(null != m_orderItem)
		{
			for(int i = 0; i < m_orderItem.Length; i++)
			{
				// DestroyImmediate removes the old rows at once, so the Reposition at the end lays
				// out only the new clones and not rows still waiting for a deferred Destroy.
				GameObject.DestroyImmediate(m_orderItem[i]);
			}
			
			m_orderItem = null;
		}
		
		//create new item
		int nCount = Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist.Length;
		m_orderItem = new GameObject[nCount];
		for(int i=0; i<nCount; i++)
		{
			m_orderItem[i] = Instantiate(m_orderListItem) as GameObject;
			m_orderItem[i].SetActive(true);
			m_orderItem[i].name = i.ToString();
			m_orderItem[i].transform.parent = m_orderList.transform;
			// Scale and position are reset after reparenting, because setting the parent keeps the
			// clone's world transform.
			m_orderItem[i].transform.localScale = Vector3.one;
			m_orderItem[i].transform.localPosition = Vector3.zero;
	
	
			m_orderIdByIndex.Add(Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[i].id);
			// A convertLimit of 0 means no limit, so the count label is left blank; otherwise it
			// is formatted as, for example, lastCount 2 and convertLimit 5 giving the arguments
			// (2, 5).
			if(Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[i].convertLimit == 0)
			{
				m_orderItem[i].transform.FindChild("lbl_frontTimes").GetComponent<UILabel>().text = string.Empty;
			}
			else
			{
				m_orderItem[i].transform.FindChild("lbl_frontTimes").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_FinishTimes"), Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[i].lastCount,
				                                                   Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[i].convertLimit);
			}
			m_orderItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(StaticConfigure.ins.orderListConfigures.Find(x => x.id == Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[i].id).Name);
			
			// The finish mark follows IsFinishOrder, so it also stays off once the completion
			// limit is reached.
			if(IsFinishOrder(i))
			{
				m_orderItem[i].transform.FindChild("spr_finish").gameObject.SetActive(true);
			}
			else
			{
				m_orderItem[i].transform.FindChild("spr_finish").gameObject.SetActive(false);
			}
		}
		
		//order list, repoistion order list
		m_orderList.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Hides all six slots, then fills one slot per source of the chosen order. A source counts as
	/// met when needed &lt;= owned, and the label uses ORDER_NeedNum; otherwise it uses
	/// ORDER_NeedNumRed. For example, needing 10 of an item while owning 7 gives ORDER_NeedNumRed
	/// with (10, 7).
	/// </summary>
	void RefreshNeedItem(int orderIndex_)
	{
		for(int i = 0; i < 6; i++)
		{
			m_needItem[i].SetActive(false);
		}
	
		OrderSourceInfo[] orderSourceTemp = Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[orderIndex_].orderSource;
		for(int i = 0; i < orderSourceTemp.Length; i++)
		{
			switch(orderSourceTemp[i].sType)
			{
			//item
			case 1:
				m_needItem[i].SetActive(true);
				ItemInfo itemInfoTemp = Singleton<PlayerInfoManager>.ins.LocalPlayer.items.Find(x => x.configid == orderSourceTemp[i].sID);
				// An item the player does not own is named from the static item table and shown as
				// owned 0; if that table has no entry either, the slot keeps the template's text.
				if(itemInfoTemp != null)
				{
					m_needItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(itemInfoTemp.CachedConf.ItemName);
					if(orderSourceTemp[i].sNum <= itemInfoTemp.amount)
					{
						m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNum"), orderSourceTemp[i].sNum, itemInfoTemp.amount);
					}
					else
					{
						m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNumRed"), orderSourceTemp[i].sNum, itemInfoTemp.amount);
					}
					UIItemIcon96.SetTexture(m_needItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), itemInfoTemp.CachedConf.ItemIcon);
				}
				else
				{
					ItemConfigure itemConfTemp = StaticConfigure.ins.items.Find(x => x.ItemId == orderSourceTemp[i].sID);
					if(itemConfTemp != null)
					{
						m_needItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(itemConfTemp.ItemName);
						m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNumRed"), orderSourceTemp[i].sNum, 0);
						UIItemIcon96.SetTexture(m_needItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), itemConfTemp.ItemIcon);
					}
				}
				break;
			
			//maid
			case 2:
				// Maid sources leave their slot hidden.
				break;
			//carriage
			case 3:
				m_needItem[i].SetActive(true);
				m_needItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get("EXPLORE_Coin");
				// Coin sources are compared with profile.money, gold with profile.gold, friend
				// points with profile.FP and tickets with profile.gachaticket.
				if(orderSourceTemp[i].sNum <= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money)
				{
					m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNum"), orderSourceTemp[i].sNum, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money);
				}
				else
				{
					m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNumRed"), orderSourceTemp[i].sNum, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money);
				}
				
				UIItemIcon96.SetTexture(m_needItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), "player_carriageCoin");
					
				break;
				
				//gold
			case 4:
				m_needItem[i].SetActive(true);
				m_needItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get("EXPLORE_Gold");
				if(orderSourceTemp[i].sNum <= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold)
				{
					m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNum"), orderSourceTemp[i].sNum, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold);
				}
				else
				{
					m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNumRed"), orderSourceTemp[i].sNum, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold);
				}
				
				UIItemIcon96.SetTexture(m_needItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), "player_goldCoin");
					
				break;
				
			//friend point
			case 5:
				m_needItem[i].SetActive(true);
				m_needItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_Friend");
				if(orderSourceTemp[i].sNum <= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP)
				{
					m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNum"), orderSourceTemp[i].sNum, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP);
				}
				else
				{
					m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNumRed"), orderSourceTemp[i].sNum, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP);
				}
				
				UIItemIcon96.SetTexture(m_needItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), "player_friendPoint");
					
				break;
				
			//gacha list
			case 6:
				m_needItem[i].SetActive(true);
				m_needItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get("BAG_GachaTicket");
				if(orderSourceTemp[i].sNum <= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket)
				{
					m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNum"), orderSourceTemp[i].sNum, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket);
				}
				else
				{
					m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNumRed"), orderSourceTemp[i].sNum, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket);
				}
				
				UIItemIcon96.SetTexture(m_needItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), "player_gachaTicket");
					
				break;
			
			//chip
			case 7:
				m_needItem[i].SetActive(true);
				// Chips follow the same pattern as items, but the fallback looks up pvpMaidConf
				// and draws its icon with UIChipIcon128.
				ChipInfo chipInfoTemp = Singleton<PlayerInfoManager>.ins.LocalPlayer.chips.Find(x => x.configid == orderSourceTemp[i].sID);
				if(chipInfoTemp != null)
				{
					m_needItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(chipInfoTemp.CachedConf.name);
					if(orderSourceTemp[i].sNum <= chipInfoTemp.amount)
					{
						m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNum"), orderSourceTemp[i].sNum, chipInfoTemp.amount);
					}
					else
					{
						m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNumRed"), orderSourceTemp[i].sNum, chipInfoTemp.amount);
					}
					UIItemIcon96.SetTexture(m_needItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), chipInfoTemp.CachedConf.pieceIcon);
				}
				else
				{
					PVPMaidConfigure conf = StaticConfigure.ins.pvpMaidConf.Find(x => x.id == orderSourceTemp[i].sID);
					if(conf != null){
						m_needItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(conf.name);
						m_needItem[i].transform.FindChild("lbl_needNum").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("ORDER_NeedNumRed"), orderSourceTemp[i].sNum, 0);
						UIChipIcon128.SetTexture(m_needItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), conf.pieceIcon);
					}
				}
				break;
			}//switch
		}//for
	}
	
	/// <summary>
	/// Resets the scroll position, then rebuilds one reward clone per target of the chosen order. A
	/// target type outside 1 to 7, or an id missing from its table, leaves that clone with the
	/// template's text.
	/// </summary>
	void RefreshReward(int orderIndex_)
	{
		OrderTargetInfo[] orderTargetTemp = Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[orderIndex_].orderTarget;
		m_rewardList.GetComponent<UIDraggablePanel>().ResetPosition();
		//delete old item
		if(null != m_rewardItem)
		{
			for(int i = 0; i < m_rewardItem.Length; i++)
			{
				GameObject.DestroyImmediate(m_rewardItem[i]);
			}
		
			m_rewardItem = null;
		}

		int nCount = Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[orderIndex_].orderTarget.Length;
		// For example, four targets show the arrow, while three or fewer hide it.
		if(nCount > 3)
		{
			m_arrorRight.SetActive(true);
		}
		else
		{
			m_arrorRight.SetActive(false);
		}

		m_rewardItem = new GameObject[nCount];

		for(int i = 0; i < nCount; i++)
		{
			m_rewardItem[i] = Instantiate(m_rewardListItem) as GameObject;
			m_rewardItem[i].SetActive(true);
			m_rewardItem[i].name = i.ToString();
			m_rewardItem[i].transform.parent = m_rewardList.transform;
			m_rewardItem[i].transform.localScale = Vector3.one;
			m_rewardItem[i].transform.localPosition = Vector3.zero;

			switch(orderTargetTemp[i].tType)
			{
				//item
			case 1:
				ItemConfigure confItem = StaticConfigure.ins.items.Find(x => x.ItemId == orderTargetTemp[i].tID);
				if(confItem != null)
				{
					m_rewardItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(confItem.ItemName);
					m_rewardItem[i].transform.FindChild("lbl_count").GetComponent<UILabel>().text = orderTargetTemp[i].tNum.ToString();
					UIItemIcon96.SetTexture(m_rewardItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), confItem.ItemIcon);
				}//if(confItem != null)
				break;
				
				//maid
			case 2:
				MaidConfigure confMaid = StaticConfigure.ins.maids.Find(x => x.id == orderTargetTemp[i].tID);
				if(confMaid != null)
				{
					m_rewardItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(confMaid.name);
					m_rewardItem[i].transform.FindChild("lbl_count").GetComponent<UILabel>().text = orderTargetTemp[i].tNum.ToString();
					
					// The star row is drawn from the maid's rarity using the preloaded star
					// prefab.
					UIMaidDetails.SetMaidStar(m_rewardItem[i].transform.FindChild("Stars").GetComponent<UIGrid>(),confMaid.rarity, 0, m_starPref);

					UIMaidIcon128.SetTexture(m_rewardItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), confMaid.pic1);
				}
					
				break;
				
				//carriage
			case 3:
				m_rewardItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get("EXPLORE_Coin");
				m_rewardItem[i].transform.FindChild("lbl_count").GetComponent<UILabel>().text = orderTargetTemp[i].tNum.ToString();
				
				UIItemIcon96.SetTexture(m_rewardItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), "player_carriageCoin");
					
				break;
				
				//gold
			case 4:
				m_rewardItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get("EXPLORE_Gold");
				m_rewardItem[i].transform.FindChild("lbl_count").GetComponent<UILabel>().text = orderTargetTemp[i].tNum.ToString();
				
				UIItemIcon96.SetTexture(m_rewardItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), "player_goldCoin");

				break;
				
				//friend point
			case 5:
				m_rewardItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_Friend");
				m_rewardItem[i].transform.FindChild("lbl_count").GetComponent<UILabel>().text = orderTargetTemp[i].tNum.ToString();
				
				UIItemIcon96.SetTexture(m_rewardItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), "player_friendPoint");
					
				break;
				
				//gacha list
			case 6:
				m_rewardItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text =  Localization.instance.Get("BAG_GachaTicket");
				m_rewardItem[i].transform.FindChild("lbl_count").GetComponent<UILabel>().text = orderTargetTemp[i].tNum.ToString();
				
				UIItemIcon96.SetTexture(m_rewardItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), "player_gachaTicket");
					
				break;
			
				//chip
			case 7:
				PVPMaidConfigure confPVP = StaticConfigure.ins.pvpMaidConf.Find(x => x.id == orderTargetTemp[i].tID);
				if(confPVP != null)
				{
					m_rewardItem[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(confPVP.name);
					m_rewardItem[i].transform.FindChild("lbl_count").GetComponent<UILabel>().text = orderTargetTemp[i].tNum.ToString();

					UIChipIcon128.SetTexture(m_rewardItem[i].transform.FindChild("Icon").GetComponent<UITexture>(), confPVP.pieceIcon);
				}
			break;
			
			}//switch
		}//for
		
		m_rewardList.GetComponent<UIGrid>().Reposition();
	}
	
	//show info panel
	void BtnInfo()
	{
		// The info text comes from the activity config, so it is the same whichever order is
		// selected.
		m_info.SetActive(true);
		m_infoTitle.text = Localization.instance.Get("ORDER_InfoTitle");
		m_infoText.text = Localization.instance.Get(m_orderConfig.InfoText);
	}
	
	//hide info panel
	void BtnCloseInfo()
	{
		m_info.SetActive(false);
	}
	
	//submit
	void BtnSubmit()
	{
		//check if finish
		//1.max times
		if(Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[m_orderIdIndex].convertLimit != 0 && Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[m_orderIdIndex].lastCount >= Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[m_orderIdIndex].convertLimit)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ORDER_FinishMaxTimes"), string.Empty);
			return;
		}
		
		//2.need items
		if(!IsFinishOrder(m_orderIdIndex))
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ORDER_NoFinishItems"), string.Empty);
			return;
		}
		
		//record
		m_itemInfoBefore.Clear();
		m_chipInfoBefoer.Clear();
		foreach (ItemInfo item in Singleton<PlayerInfoManager>.ins.LocalPlayer.itemList) {
			m_itemInfoBefore.Add(item.ToJSonString().FromJSonString<ItemInfo>());
		}
		foreach (ChipInfo item in Singleton<PlayerInfoManager>.ins.LocalPlayer.chipList) {
			m_chipInfoBefoer.Add(item.ToJSonString().FromJSonString<ChipInfo>());
		}
		m_profileBefore = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.ToJSonString().FromJSonString<ProfileInfo>();
		
		//send order
		SimpleJson.JsonObject param = new SimpleJson.JsonObject();
		param.Add("eventId", m_orderActivtyId);
		param.Add("orderId", m_orderId);
		// The response is delivered to GetOrderResult; the current selection in m_orderIdIndex is
		// what gets refreshed afterwards.
		MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.exchangeOrder", param, E_SignalType.OnPlayerChange, GetOrderResult);
	}
	
	/// <summary>
	/// Stops if StandardErrorHandler reports an error. Otherwise it builds the result rows in this
	/// order: new items, item increases, maids, coin, gold, friend point and ticket increases, new
	/// chips, chip increases. It then opens the result panel, or shows a message whose callback
	/// refreshes the views.
	/// </summary>
	void GetOrderResult(SimpleJson.JsonObject data)
	{
		
		if(data.StandardErrorHandler())
		{
			return;
		}
		
		//show reward
		RespPlayerChange rsp = data.ToString().FromJSonString<RespPlayerChange>();
		
		// Cleared so that rows from an earlier submit do not carry over.
		m_submitResultInfo.Clear();
		if(rsp.items_add != null)
		{
			for(int i = 0; i < rsp.items_add.Length; i++)
			{
				ItemConfigure configTemp = StaticConfigure.ins.items.Find(x => x.ItemId == rsp.items_add[i].configid);
				if(configTemp != null)
				{
					SubmitResultInfo submitResultInfoTemp = new SubmitResultInfo();
					submitResultInfoTemp.id = configTemp.ItemId;
					submitResultInfoTemp.name = configTemp.ItemName;
					submitResultInfoTemp.quality = -1;
					submitResultInfoTemp.icon = configTemp.ItemIcon;
					submitResultInfoTemp.amount = rsp.items_add[i].amount;
					submitResultInfoTemp.type = 1;
					
					m_submitResultInfo.Add(submitResultInfoTemp);
				}
			}
		}
		
		if(rsp.items_mod != null)
		{
			for(int i = 0; i < rsp.items_mod.Length; i++)
			{
				// Only items already in the snapshot are compared here; new ones come through
				// items_add. Only increases produce a row: 3 before and 8 after gives a row of 5,
				// while a drop gives no row.
				ItemInfo info = m_itemInfoBefore.Find(x => x.configid == rsp.items_mod[i].configid);
				if(info != null && (rsp.items_mod[i].amount - info.amount) > 0)
				{
					SubmitResultInfo submitResultInfoTemp = new SubmitResultInfo();
					submitResultInfoTemp.id = info.CachedConf.ItemId;
					submitResultInfoTemp.name = info.CachedConf.ItemName;
					submitResultInfoTemp.quality = -1;
					submitResultInfoTemp.icon = info.CachedConf.ItemIcon;
					submitResultInfoTemp.amount = rsp.items_mod[i].amount - info.amount;
					submitResultInfoTemp.type = 1;
					
					m_submitResultInfo.Add(submitResultInfoTemp);
				}
			}
		}

		//new
		if(data.ContainsKey("maidView"))
		{
			// Each maidView entry is one maid. Rows of type 2 are merged by id, so three entries
			// for the same maid give one row with amount 3, and because of that merging each id
			// has at most one such row.
			RespPlayerViewChange rsp_view = data.ToString().FromJSonString<RespPlayerViewChange>();
			if(rsp_view.maidView != null && rsp_view.maidView.Length > 0)
			{
				for(int i = 0; i < rsp_view.maidView.Length; i++)
				{
					MaidConfigure configTemp = StaticConfigure.ins.maids.Find(x => x.id == rsp_view.maidView[i].id);
					bool bGet = false;
					if(configTemp != null)
					{
						for(int j = 0; j < m_submitResultInfo.Count; j++)
						{
							if(m_submitResultInfo[j].type == 2 && m_submitResultInfo[j].id == configTemp.id)
							{
								m_submitResultInfo[j].amount++;
								bGet = true;
							}
						}
						
						if(!bGet)
						{
							SubmitResultInfo submitResultInfoTemp = new SubmitResultInfo();
							submitResultInfoTemp.id = configTemp.id;
							submitResultInfoTemp.name = configTemp.name;
							submitResultInfoTemp.quality = configTemp.rarity;
							submitResultInfoTemp.icon = configTemp.pic1;
							submitResultInfoTemp.amount = 1;
							submitResultInfoTemp.type = 2;
							
							m_submitResultInfo.Add(submitResultInfoTemp);
						}
					}
				}
			}
		}

		//count maids added to bag
		int nGetMaidCount = 0;
		// Counts added and modified maids and asks IsFullMaidBag about that total. The flag is
		// shown only later, by MaidsBagFull after BtnSureGet.
		if(null != rsp.maids_add)
		{
			nGetMaidCount += rsp.maids_add.Length;
		}
		
		if(null != rsp.maids_mod)
		{
			nGetMaidCount += rsp.maids_mod.Length;
		}
		
		if(AssistBossData.IsFullMaidBag(nGetMaidCount))
		{
			m_bFullMaids = true;
		}
		
		//carriage
		if(rsp.profile != null && (rsp.profile.money - m_profileBefore.money) > 0)
		{
			SubmitResultInfo submitResultInfoTemp = new SubmitResultInfo();
			submitResultInfoTemp.amount = rsp.profile.money - m_profileBefore.money;
			submitResultInfoTemp.name = "EXPLORE_Coin";
			
			submitResultInfoTemp.icon = "player_carriageCoin";
			submitResultInfoTemp.type = 3;
			
			m_submitResultInfo.Add(submitResultInfoTemp);
		}
		
		//gold
		if(rsp.profile != null && (rsp.profile.gold - m_profileBefore.gold) > 0)
		{
			SubmitResultInfo submitResultInfoTemp = new SubmitResultInfo();
			submitResultInfoTemp.amount = rsp.profile.gold - m_profileBefore.gold;
			submitResultInfoTemp.name = "EXPLORE_Gold";
			
			submitResultInfoTemp.icon = "player_goldCoin";
			submitResultInfoTemp.type = 4;
			
			m_submitResultInfo.Add(submitResultInfoTemp);
		}
		
		//friend point
		if(rsp.profile != null && (rsp.profile.FP - m_profileBefore.FP) > 0)
		{
			SubmitResultInfo submitResultInfoTemp = new SubmitResultInfo();
			submitResultInfoTemp.amount = rsp.profile.FP - m_profileBefore.FP;
			submitResultInfoTemp.name = "GACHA_Friend";
			
			submitResultInfoTemp.icon = "player_friendPoint";
			submitResultInfoTemp.type = 5;
			
			m_submitResultInfo.Add(submitResultInfoTemp);
		}
		
		//gacha list
		if(rsp.profile != null && (rsp.profile.gachaticket - m_profileBefore.gachaticket) > 0)
		{
			SubmitResultInfo submitResultInfoTemp = new SubmitResultInfo();
			submitResultInfoTemp.amount = rsp.profile.gachaticket - m_profileBefore.gachaticket;
			submitResultInfoTemp.name = "BAG_GachaTicket";
			
			submitResultInfoTemp.icon = "player_gachaTicket";
			submitResultInfoTemp.type = 6;
			
			m_submitResultInfo.Add(submitResultInfoTemp);
		}
		
		//chip
		if(rsp.chips_add != null)
		{
			for(int i = 0; i < rsp.chips_add.Length; i++)
			{
				PVPMaidConfigure configTemp = StaticConfigure.ins.pvpMaidConf.Find(x => x.id == rsp.chips_add[i].configid);
				if(configTemp != null)
				{
					SubmitResultInfo submitResultInfoTemp = new SubmitResultInfo();
					submitResultInfoTemp.id = configTemp.id;
					submitResultInfoTemp.name = configTemp.name;
					submitResultInfoTemp.quality = -1;
					submitResultInfoTemp.icon = configTemp.pieceIcon;
					submitResultInfoTemp.amount = rsp.chips_add[i].amount;
					submitResultInfoTemp.type = 7;
					
					m_submitResultInfo.Add(submitResultInfoTemp);
				}
			}
		}
		
		if(rsp.chips_mod != null)
		{
			for(int i = 0; i < rsp.chips_mod.Length; i++)
			{
				// Same delta rule as items_mod, using the chip snapshot: only chips that already
				// existed and increased.
				ChipInfo info =  m_chipInfoBefoer.Find(x => x.configid == rsp.chips_mod[i].configid);
				if(info != null && (rsp.chips_mod[i].amount - info.amount) > 0)
				{
					SubmitResultInfo submitResultInfoTemp = new SubmitResultInfo();
					submitResultInfoTemp.id = info.configid;
					submitResultInfoTemp.name = info.CachedConf.name;
					submitResultInfoTemp.quality = -1;
					submitResultInfoTemp.icon = info.CachedConf.pieceIcon;
					submitResultInfoTemp.amount = rsp.chips_mod[i].amount - info.amount;
					submitResultInfoTemp.type = 7;
					
					m_submitResultInfo.Add(submitResultInfoTemp);
				}
			}
		}

		//show result
		if(m_submitResultInfo.Count > 0)
		{
			// ShowSubmitResultInfo is reached here only when there is at least one row.
			m_submitResultMgr.SetActive(true);
			
			ShowSubmitResultInfo();
		}
		else
		{
			// When nothing was gained, this shows the full-bag text with MsgSureGet as its
			// callback; m_bFullMaids is not cleared on this path, so it carries over to the next
			// BtnSureGet.
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("BAG_BoxMaidFull"), string.Empty, UIWidget.Pivot.Center, MsgSureGet);
		}
	}
	
	//order event info updated
	void GetOrderEvent(object param)
	{
		SimpleJson.JsonObject data = param as SimpleJson.JsonObject;
		if(data.StandardErrorHandler())
		{
			return;
		}
		
		Singleton<MenuOrder>.ins.g_orderEventInfo = data.ToString().FromJSonString<OrderEventInfo>();
		
		RefreshOrder();
	}
	
	//submit item
	void ShowSubmitResultInfo()
	{
		m_submitResultGrid.GetComponent<UIDraggablePanel>().ResetPosition();
		//delete old item
		if(null != m_submitResultItems)
		{
			for(int i = 0; i < m_submitResultItems.Length; i++)
			{
				GameObject.DestroyImmediate(m_submitResultItems[i]);
			}
			
			m_submitResultItems = null;
		}
		
		int nCount = m_submitResultInfo.Count;
		// With no rows, the old clones are gone and nothing new is built.
		if(0 == nCount)
		{
			return;
		}
		
		m_submitResultItems = new GameObject[nCount];
		
		for(int i = 0; i < m_submitResultItems.Length; i++)
		{
			m_submitResultItems[i] = Instantiate(m_submitResultItem) as GameObject;
			m_submitResultItems[i].SetActive(true);

			m_submitResultItems[i].transform.parent = m_submitResultGrid.transform;
			// The negative z places each result row in front of the panel content behind it.
			m_submitResultItems[i].transform.localPosition = new Vector3(0, 0, -5);
			m_submitResultItems[i].transform.localScale = Vector3.one;
				
			m_submitResultItems[i].transform.FindChild("lbl_countX").GetComponent<UILabel>().text = "x" + m_submitResultInfo[i].amount.ToString();
			m_submitResultItems[i].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(m_submitResultInfo[i].name);
			
			
			if(m_submitResultInfo[i].type == 2)
			{
				UIMaidIcon128.SetTexture(m_submitResultItems[i].transform.FindChild("tex_icon").GetComponent<UITexture>(), m_submitResultInfo[i].icon);
				UIMaidDetails.SetMaidStar(m_submitResultItems[i].transform.FindChild("Stars").GetComponent<UIGrid>(), m_submitResultInfo[i].quality, 0, m_starPref);
			}
			else if(m_submitResultInfo[i].type == 7)
			{
				UIChipIcon128.SetTexture(m_submitResultItems[i].transform.FindChild("tex_icon").GetComponent<UITexture>(), m_submitResultInfo[i].icon);
			}
			else
			{
				UIItemIcon96.SetTexture(m_submitResultItems[i].transform.FindChild("tex_icon").GetComponent<UITexture>(), m_submitResultInfo[i].icon);
			}
		}
		
		// Sets the grid's repositionNow flag rather than calling Reposition directly.
		m_submitResultGrid.repositionNow = true;
	}
	
	//sure get
	void BtnSureGet()
	{
		m_submitResultMgr.SetActive(false);
		
		RefreshOrder();
		RefreshNeedItem(m_orderIdIndex);
		RefreshReward(m_orderIdIndex);
		
		//maid box full
		MaidsBagFull();
	}
	
	void MsgSureGet()
	{
		// Same refresh as BtnSureGet, without closing the panel or checking the full bag; it is
		// used as the message box callback.
		RefreshOrder();
		RefreshNeedItem(m_orderIdIndex);
		RefreshReward(m_orderIdIndex);
	}
	
	//check if order is finish
	bool IsFinishOrder(int orderIndex_)
	{
		//0.check max times
		if(Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[orderIndex_].convertLimit != 0 && Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[orderIndex_].lastCount >= Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[orderIndex_].convertLimit)
		{
			return false;
		}
		
		OrderSourceInfo[] orderSourceTemp = Singleton<MenuOrder>.ins.g_orderEventInfo.orderlist[orderIndex_].orderSource;
		int nCurrentCount = 0;
		for(int i = 0; i < orderSourceTemp.Length; i++)
		{
			switch(orderSourceTemp[i].sType)
			{
				//item
			case 1:
				// An item or chip missing from the player's inventory counts as unmet, even when
				// the needed amount is 0.
				ItemInfo itemInfoTemp = Singleton<PlayerInfoManager>.ins.LocalPlayer.items.Find(x => x.configid == orderSourceTemp[i].sID);
				if(itemInfoTemp != null)
				{
					int nNeedNum = orderSourceTemp[i].sNum;
					int nOwnNum = itemInfoTemp.amount;
					if(nNeedNum <= nOwnNum)
					{
						nCurrentCount++;
					}
				}
				break;
				
				//maid
			case 2:
				break;
				//carriage
			case 3:
				int nNeedCarriage = orderSourceTemp[i].sNum;
				int nOwnCarriage = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money;
				if(nNeedCarriage <= nOwnCarriage)
				{
					nCurrentCount++;
				}
				break;
				
				//gold
			case 4:
				int nNeedGold = orderSourceTemp[i].sNum;
				int nOwnGold = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold;
				if(nNeedGold <= nOwnGold)
				{
					nCurrentCount++;
				}
				break;
				
				//friend point
			case 5:
				int nNeedFriend = orderSourceTemp[i].sNum;
				int nOwnFriend = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP;
				if(nNeedFriend <= nOwnFriend)
				{
					nCurrentCount++;
				}
				break;
				
				//gacha list
			case 6:
				int nNeedGachaList = orderSourceTemp[i].sNum;
				int nOwnGachaList = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket;
				if(nNeedGachaList <= nOwnGachaList)
				{
					nCurrentCount++;
				}
				break;

				//chip
			case 7:
				ChipInfo chipInfoTemp = Singleton<PlayerInfoManager>.ins.LocalPlayer.chips.Find(x => x.configid == orderSourceTemp[i].sID);
				if(chipInfoTemp != null)
				{
					int nNeedNum = orderSourceTemp[i].sNum;
					int nOwnNum = chipInfoTemp.amount;
					if(nNeedNum <= nOwnNum)
					{
						nCurrentCount++;
					}
				}
				break;
			}
		}

		if(nCurrentCount >= orderSourceTemp.Length)
		{
			return true;
		}
		
		return false;
	}
	
	//show select item
	void ShowSelectedItem(int selectId_)
	{
		if(null != m_orderItem)
		{
			for(int i = 0; i < m_orderItem.Length; i++)
			{
				if(i == selectId_ && !m_orderItem[i].transform.FindChild("spr_selected").gameObject.activeSelf)
				{
					m_orderItem[i].transform.FindChild("spr_selected").gameObject.SetActive(true);
				}
				else
				{
					m_orderItem[i].transform.FindChild("spr_selected").gameObject.SetActive(false);
				}
			}
		}
	}
	
	//maid bag full
	void MaidsBagFull()
	{
		// The flag is reset before the notice so that the notice appears once per submit that
		// filled the bag.
		if(m_bFullMaids)
		{
			m_bFullMaids = false;
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("BAG_BoxMaidFull"), string.Empty);
		}
	}
	
	//exitbtn
	void OnExit()
	{
		// The callback is cleared before Unload so that it cannot run twice if OnExit fires again.
		if (m_onClose != null) {
			m_onClose(); m_onClose = null;
		}
		Unload();
	}
}
