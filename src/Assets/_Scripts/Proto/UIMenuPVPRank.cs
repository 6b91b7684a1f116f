/*
 * Drives the PVP ladder ranking screen. Initialize fills the friend ranking list and the item bar,
 * then asks the server for ladder stats and season state. Those replies set the score, win/loss
 * and session counters and the season end time, and a once-per-second UpdatePlayerInfo redraws the
 * labels from the counters. The two match buttons check that the season is running;
 * DoPVPLadderSearch then checks BP, currency and VIP level, and SendPVPLadderSearchRequest fetches
 * or refreshes opponents before a battle starts. The static OnLadderBattleEnd adds each finished
 * battle's result to the counters of the menu instance while it is shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJson;

public class UIMenuPVPRank : MenuRootController
{
		public UIFriendListUsedPVPRank	m_friendList		= null;
		public UIItemListUsedPVPRank	m_itemList			= null;	
		public UILabel					m_labBPValue		= null;	
		public GameObject				m_pvpScoreView		= null;	
		public UILabel					m_labPVPScore		= null;
		public UILabel					m_labPVPScoreExplain = null;				
		public GameObject				m_winRateView		= null;	
		public UILabel					m_labWinCount		= null;
		public UILabel					m_labLoseCount		= null;	
		public UILabel					m_labWinRate		= null;		
		public UILabel					m_labGoldOwn		= null;
		public UILabel					m_labCoinOwn		= null;
		public GameObject				m_ladderInfoSessionView	= null;	
		public UILabel					m_labSessionLeft	= null;	
		public GameObject				m_ladderInfoTimeView	= null;	
		public UILabel					m_labTime			= null;
		public UILabel					m_labMatchCost		= null;
		public UILabel					m_labEliteMatchCost	= null;	
		
		// 数据
		public RespPlayerRank			m_resp				= null;
		/// <summary>
		/// Season end in server time. It stays MinValue until an activity reply reports a running
		/// season with a positive end time, so until then Update shows the not-started text and the
		/// match buttons refuse.
		/// </summary>
		public DateTime					m_endTime			= DateTime.MinValue;	
		/// <summary>
		/// Season state from the activity reply; the match buttons only proceed when it is 1.
		/// </summary>
		public int						m_state				= 0;
		// for pvp ladder is selected
		public FriendInfo				m_myself				= null;
		/// <summary>
		/// Id searched for in the friend list to pick the scroll target; set only when the list has
		/// entries besides a first entry that is the local player.
		/// </summary>
		public long						m_myselfID				= 0;

		/// <summary>
		/// These counters are seeded by OnRequestGetLadderInfoComp, bumped by OnLadderBattleEnd
		/// after each battle, and read by UpdatePlayerInfo every second.
		/// </summary>
		private int						m_ladderScore			= 0;
		private int						m_winCount				= 0;
		private int						m_loseCount				= 0;
		private int						m_sessionComp			= 0;
		public int LadderScore{
			get{return m_ladderScore;}
			set{m_ladderScore = value;}
		}
		public int WinCount{
			get{return m_winCount;}
			set{m_winCount = value;}
		}
		public int LoseCount{
			get{return m_loseCount;}
			set{m_loseCount = value;}
		}
		public int SessionComp{
			get{return m_sessionComp;}
			set{m_sessionComp = value;}
		}
	

		// 显示周期的地方
		void Update()
		{
				// The countdown runs only once the activity reply has activated the time view; a
				// past or MinValue end time gives a zero or negative span and the not-started
				// text.
				if(m_ladderInfoTimeView.activeSelf)
				{
						TimeSpan span = m_endTime - ServerTime.Now ;
	
						if(span.TotalSeconds <= 0)
						{
								m_labTime.text = Localization.instance.Get( "PVPLadder_SeasonNoStart" ) ;
						
						}
						else{
								m_labTime.text = string.Format(Localization.instance.Get("PVPLadder_RemainTime"), TimeExtension.LocalizedFormatStringDay(span));
						}
				}
				
				// Redrawn every frame so BP changes show at once; current BP is wrapped in green
				// colour markup, the maximum is not.
				m_labBPValue.text = "[00FF00]" + PlayerInfoManager.ins.LocalPlayer.profile.CurBP +"[-]/" +PlayerInfoManager.ins.LocalPlayer.profile.MaxBP ;
		}

		// 初始化显示栏
		public void Initialize(RespPlayerRank resp)
		{
				m_resp = resp;
			
				// When friends[0] is the local player, that entry is removed and the rest are
				// shown. The scroll jump then aims at the local player's remaining entry if there
				// is one, or at index 10 after appending self to the end. When friends[0] is
				// someone else, the list is shown unchanged and no jump is made.
				FriendInfo[] friends = resp.friends ; 
				FriendInfo myselfInfo = null;
				int jump_index = -1;
				if(friends != null && friends.Length >0 ){
						List<FriendInfo> castedFriends = new List<FriendInfo>();
						FriendInfo selfInfo = friends[0];
						// top 写着自己
						if( selfInfo.nDBID == PlayerInfoManager.ins.LocalPlayer.id){
								myselfInfo = selfInfo;
								castedFriends.AddRange(friends);
								// Remove takes out only the first matching reference, so a second
								// entry with the same id stays in the list and is found by the
								// search below.
								castedFriends.Remove(selfInfo);
						}

						m_myself = myselfInfo;
						//select one to jump
						if(castedFriends != null && castedFriends.Count > 0){
								//id_me:  when myselfInfo is null <- no pvp history, represent LocalPlayer
								//		  else  myselfInfo <- exist pvp hisory, represent myself
								long myID = myselfInfo == null ? PlayerInfoManager.ins.LocalPlayer.id : myselfInfo.nDBID;
								m_myselfID = myID;
								FriendInfo temp = castedFriends.Find(x => x.nDBID == myID );
								if(temp == null){
										// no id_me, add id_me into castedFriends
										castedFriends.Add(selfInfo);
										// The fixed index 10 is used here, not the appended
										// entry's position.
										jump_index = 10;
								}
								else{
										for(int i = 0; i < castedFriends.Count; i++)
										{
												if(castedFriends[i].nDBID == myID)
												{
														jump_index = i;
														break;
												}
										}
								}
						}

						// castedFriends != null  -- represent id_me
						// castedFriends == null  -- represent self_list or no pvp history
						friends = castedFriends == null || castedFriends.Count == 0? friends : castedFriends.ToArray();						
						// A list holding only the local player leaves castedFriends empty, so the
						// original one-entry array is shown. Jumping is skipped for lists of three
						// or fewer entries.
						m_friendList.SetFriends(friends);
						if(jump_index != -1 && friends.Length > 3)
							m_friendList.JumpToIndex(jump_index);
				}
		
				// when myself is at index 0
				if(jump_index == 0){
						DeactiveButtonWorship();
				}
				
				UpdateItemList();
				
				m_labBPValue.text = "[00FF00]" + PlayerInfoManager.ins.LocalPlayer.profile.CurBP +"[-]/" +PlayerInfoManager.ins.LocalPlayer.profile.MaxBP ;
				
				// Both replies arrive asynchronously and fill the stats and season state. In the
				// local connection state neither request is sent, so those values are not filled
				// from the server.
				if(MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
				{
						JsonObject req = new JsonObject();
						req.Add("aaa" , "aaa");
						MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.getLadderInfo" , req  , E_SignalType.OnGetLadderInfo , OnRequestGetLadderInfoComp);
						req = new JsonObject();
						req.Add("nID" , 10);
						MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getActivityState" , req , E_SignalType.OnActivity , OnRequestGetActivityStateComp);						
				}
				
				int cost = PlayerInfo.GetPVPCostByLevel(PlayerInfoManager.ins.LocalPlayer.profile.lv);
				m_labMatchCost.text = cost + "cc";
				// Falls back to 10 gold for the label when the attribute table is null.
				int eliteCost = StaticConfigure.ins.playerAttr == null ? 10 : StaticConfigure.ins.playerAttr.ladderEliteSearchGold ;
				m_labEliteMatchCost.text = eliteCost + "G";
				
				// Starts the one-second redraw of the stats views. Because it reads the counters,
				// values from the ladder reply and from battle results show within a second.
				InvokeRepeating("UpdatePlayerInfo" , 1 , 1);
		}

		private void OnResumed()
		{
				// no recorded data stored.
				UpdateItemList();
		}

		// 更新道具栏
		private void UpdateItemList()
		{
				// Builds one entry per configured PVPRank item type, so items the player has none
				// of still show with amount 0. Owned amounts are looked up by config id.
				ItemInfo[] items = PlayerInfoManager.ins.LocalPlayer.items ; 
				ItemConfigure[] configs = StaticConfigure.ins.items.FindAll(x => x.Type == E_ItemType.PVPRank);
				int length = configs.Length;
				ItemInfo[] showItems = new ItemInfo[length];
				for(int i = 0; i < length; i++)
				{
						ItemConfigure config = configs[i];
						int configureID = (int)config.ItemId;
						ItemInfo item = items.Find( x => x.configid == configureID) ;
						showItems[i] = new ItemInfo(){configid = configureID , amount = item == null ? 0 : item.amount}; 
				}
				m_itemList.SetItems(showItems);
		}

		// 点击精英匹配按钮
		private void OnButtonClickEliteMatch(GameObject go)
		{
				// Both match buttons refuse unless the season state is 1 and its end time is still
				// ahead of server time.
				if(m_state != 1 || m_endTime <= ServerTime.Now)
				{
						Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPLadder_NoMatch"));
						return ;
				}
				
				DoPVPLadderSearch(1);
		}
		
		// 点击匹配按钮
		private void OnButtonClickMatch(GameObject go)
		{
			if(m_state != 1 || m_endTime <= ServerTime.Now)
			{
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPLadder_NoMatch"));	
				return ;
			}

			DoPVPLadderSearch(0);
		}
		
		// check again every second
		public void UpdatePlayerInfo()
		{
			// ladder score information
			m_pvpScoreView.SetActive(true);
			m_labPVPScore.text = string.Format( Localization.instance.Get("PVPLadder_Score") , LadderScore);
			
			// update the difference between current score and score2Award
			int score2Award = -1;
			PVPScoreReward[] pvpScoreRewardInfo = StaticConfigure.ins.pvpScoreReward;
			int count = pvpScoreRewardInfo == null ? 0 : pvpScoreRewardInfo.Length;
			int[] scores = new int[count + 1];
			for(int i = 0; i < count; i++)
			{
				scores[i] = pvpScoreRewardInfo[i].Score;
			}
			scores[scores.Length - 1] = LadderScore;
			PublicFunction.BubbleSort(scores);
			
			// counting distance between current player and next score threshold for awarding
			for(int i = 0; i < scores.Length; i++)
			{
				if(scores[i] == LadderScore)
				{
					int distanceTemp = i == (scores.Length - 1) ? 0 : scores[i + 1];
					if(distanceTemp == LadderScore)
						continue;
					if(distanceTemp > LadderScore || distanceTemp == 0)
					{
						score2Award = distanceTemp;
						break;
					}
				}
			}

			// if the award distance is bigger than 0, display it , or display the rank award text.
			int deltaScore = score2Award - LadderScore;
			if(deltaScore > 0)
			{
				m_labPVPScoreExplain.text = string.Format(Localization.instance.Get("PVPLadder_ScoreToAward") , deltaScore);
			}
			else
			{
				m_labPVPScoreExplain.text = Localization.instance.Get("PVPLadder_GetRankAward");
			}
			
			// winning rate
			string winRateString = string.Empty;
			// The rate is kept in hundredths of a percent using integer division: 2 wins and 1
			// loss give 20000/3 = 6666, shown as 66.66%. With no games the rate text stays empty
			// and no division happens.
			if (WinCount != 0 || LoseCount != 0)
			{
				int intWinRate = WinCount * 10000 / (WinCount + LoseCount);
				winRateString = "" + intWinRate / 100 + "." + (intWinRate % 100).ToString("D2") + "%";
			}
			m_winRateView.SetActive(true);
			m_labWinCount.text = string.Format(Localization.instance.Get("PVPLadder_WinCount"), WinCount);
			m_labLoseCount.text = string.Format(Localization.instance.Get("PVPLadder_LoseCount"), LoseCount);
			m_labWinRate.text = string.Format(Localization.instance.Get("PVPLadder_WinRate"), winRateString);
			
			//gold and coin
			m_labGoldOwn.text = PlayerInfoManager.ins.LocalPlayer.profile.gold + "G";
			m_labCoinOwn.text = PlayerInfoManager.ins.LocalPlayer.profile.money + "cc";
			

			// remaining pvp count
			int countSessionMax = StaticConfigure.ins.playerAttr == null ? 30 : StaticConfigure.ins.playerAttr.ladderSession;
			int countSessionLeft = countSessionMax - SessionComp;
			countSessionLeft = Mathf.Clamp(countSessionLeft, 0, countSessionMax);
			m_ladderInfoSessionView.SetActive(true);
			m_labSessionLeft.text = string.Format(Localization.instance.Get("PVPLadder_RemainMatchCount"), countSessionLeft);


		}


		// 执行 pvp ladder search
		private void DoPVPLadderSearch(int type)
		{
				// Type 0 is the normal match paid in cc; type 1 is the elite match paid in gold
				// and gated by VIP level. Checks run in the order BP, currency, VIP, and the first
				// failure shows its message and stops. Lacking BP opens the BP menu with
				// UpdatePlayerInfo as its callback.
				PlayerInfo player = PlayerInfoManager.ins.LocalPlayer;
				if(player.profile.CurBP < StaticConfigure.ins.playerAttr.ladderBPCost)
				{
						Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.BP , UpdatePlayerInfo);
						return ;
				}	
				if(type == 0 && player.profile.money < PlayerInfo.GetPVPCostByLevel(player.profile.lv ))
				{
						Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVP_MoneyNotEnough"));
						return ;
				}
				if(type == 1 && player.profile.gold < StaticConfigure.ins.playerAttr.ladderEliteSearchGold)
				{
						Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPMaid_GoldNotEnough"));
						return ;
				}
				
				if(type == 1 && player.profile.vipLv < StaticConfigure.ins.playerAttr.ladderEliteSearchVIP)
				{
						Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("PVPLadder_VIPNotEnough"), StaticConfigure.ins.playerAttr.ladderEliteSearchVIP));
						return ;
				}

				if(type == 0)
				{
						SendPVPLadderSearchRequest(type ,delegate()
						{BattleProxy.StartLadderBattle(OnLadderBattleEnd , true);});
				}
				else if (type == 1)
				{
						// The elite match asks for confirmation, showing its gold cost, and the
						// request is sent only when the box returns true. Type values other than 0
						// and 1 do nothing after the checks.
						string message = string.Format(Localization.instance.Get("PVPLadder_EliteMatchConfirm") ,  StaticConfigure.ins.playerAttr.ladderEliteSearchGold+"G");
						Singleton<MenuMessageBox>.ins.Show(message , string.Empty , delegate(bool flag){if(flag){
						SendPVPLadderSearchRequest(type , delegate (){BattleProxy.StartLadderBattle(OnLadderBattleEnd , true);});}});
				}
		}

		// 战斗结束
		public static void OnLadderBattleEnd(BattleLog battlelog)
		{
				// 判断是否胜利
				if(battlelog != null)
				{
						// Any non-null battle log marks the battle as started in the shared PVP
						// info, even when this menu is closed; a null log changes nothing.
						PlayerInfoManager.ins.PVPInfo.m_isBattleStarted = true ;
				}

				if(battlelog == null || !Singleton<MenuPVPRank>.ins.IsShown)
				{
						return;
				}
				// Results go to the instance held by the shown MenuPVPRank. They are a local tally
				// until the next ladder reply overwrites them, and UpdatePlayerInfo shows them on
				// its next tick.
				UIMenuPVPRank ins = Singleton<MenuPVPRank>.ins.m_menuCtrl;
				ins.SessionComp ++;
				if(battlelog.IsVictory())
				{ins.WinCount ++;}
				else
				{ins.LoseCount ++;}
				// The battle's score change is added as reported, so a negative value lowers
				// LadderScore.
				ins.LadderScore += battlelog.m_battleResult.m_pvpScore;
		}

		// 发送 search request
		public static void SendPVPLadderSearchRequest(int type , Action onStartBattle)
		{
				// If PVP info cached for this type is valid, the server is asked to refresh it and
				// the battle starts without reading the reply's entities. Otherwise a search
				// fetches opponents, caches them with SetPVPInfo, and only then starts the battle.
				// The int type is cast straight to E_PVPEntityType, and the page is always 0.
				if(PlayerInfoManager.ins.PVPInfo.IsValid((E_PVPEntityType)type))
				{
						JsonObject req = new JsonObject();
						int page = 0;
						req.Add("nPage" , page);
						req.Add("nType" , type);
				
						MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.refreshPVPEntity" , req , E_SignalType.OnPVP , delegate(JsonObject data)
						{
								// handle error
								if(ErrorCodeExtension.StandardErrorHandler(data))
								{
										// A true result means the error was handled, so no battle
										// starts.
										return ;
								}
					
								// start battle
								if(onStartBattle != null)
								{
										onStartBattle();
								}
						});
				}
				else
				{
						JsonObject req = new JsonObject();
						int page = 0;
						req.Add("nPage" , page);
						req.Add("nType" , type);
				
						MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.searchPlayerByPVPLadder" , req , E_SignalType.OnPVP , delegate(JsonObject data)
						{
								// handle error
								if(ErrorCodeExtension.StandardErrorHandler(data))
								{
										return ;
								}

								// cache the pvp info
								PVPEntityResponse response = data.ToString().FromJSonString<PVPEntityResponse>();
			
								// A missing or empty opponent list shows a retry message and
								// starts no battle.
								if( response.pvpEntities == null || response.pvpEntities.Length <1 )
								{
										Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVPMAID_TryAgainLater"));
										return ;
								}

								PlayerInfoManager.ins.PVPInfo.SetPVPInfo((E_PVPEntityType)type ,response.pvpEntities);

								// start battle
								if(onStartBattle != null)
								{
										onStartBattle();
								}
						});
				}
		}

		// 点击返回按钮
		private void OnButtonClickBack(GameObject go)
		{
			Singleton<MenuPVPRank>.ins.Unload();
		}
		
		// 处理 get ladder info 的请求
		private void OnRequestGetLadderInfoComp(JsonObject data)
		{
				// handle error
				if(ErrorCodeExtension.StandardErrorHandler(data))
				{
						return ;
				}

				Debug.Log("request get ladder info response is " + data);
				// Stores the server's score, win, loss and completed-session values in the backing
				// fields so UpdatePlayerInfo keeps showing them. It also draws the same labels at
				// once, using the same threshold, win-rate and clamping rules.
				RespLadderInfo resp = data.ToString().FromJSonString<RespLadderInfo>();
				int score = resp.score;
				m_ladderScore = score;
				m_pvpScoreView.SetActive(true);
				m_labPVPScore.text = string.Format( Localization.instance.Get("PVPLadder_Score") , score);

				// update the difference between current score and score2Award
				int score2Award = -1;
				PVPScoreReward[] pvpScoreRewardInfo = StaticConfigure.ins.pvpScoreReward;
				int count = pvpScoreRewardInfo == null ? 0 : pvpScoreRewardInfo.Length;
				int[] scores = new int[count + 1];
				for(int i = 0; i < count; i++)
				{
						scores[i] = pvpScoreRewardInfo[i].Score;
				}
				scores[scores.Length - 1] = score;
				PublicFunction.BubbleSort(scores);
				for(int i = 0; i < scores.Length; i++)
				{
						if(scores[i] == score)
						{
								int distanceTemp = i == (scores.Length - 1) ? 0 : scores[i + 1];
								if(distanceTemp == score)
										continue;
								if(distanceTemp > score || distanceTemp == 0)
								{
										score2Award = distanceTemp;
										break;
								}
						}
				}
				int deltaScore = score2Award - score;
				if(deltaScore > 0)
				{
						m_labPVPScoreExplain.text = string.Format(Localization.instance.Get("PVPLadder_ScoreToAward") , deltaScore);
				}
				else
				{
						m_labPVPScoreExplain.text = Localization.instance.Get("PVPLadder_GetRankAward");
				}
				
				int win = resp.win;
				m_winCount = win;
				int lose = resp.lose;
				m_loseCount = lose;
				string winRateString = string.Empty;
				if (win != 0 || lose != 0)
				{
						int intWinRate = win * 10000 / (win + lose);
						winRateString = "" + intWinRate / 100 + "." + (intWinRate % 100).ToString("D2") + "%";
				}
				m_winRateView.SetActive(true);
				m_labWinCount.text = string.Format(Localization.instance.Get("PVPLadder_WinCount"), win);
				m_labLoseCount.text = string.Format(Localization.instance.Get("PVPLadder_LoseCount"), lose);
				m_labWinRate.text = string.Format(Localization.instance.Get("PVPLadder_WinRate"), winRateString);

				m_labGoldOwn.text = PlayerInfoManager.ins.LocalPlayer.profile.gold + "G";
				m_labCoinOwn.text = PlayerInfoManager.ins.LocalPlayer.profile.money + "cc";
				int countSessionMax = StaticConfigure.ins.playerAttr == null ? 30 : StaticConfigure.ins.playerAttr.ladderSession;
				int countSession = resp.times ;
				m_sessionComp = countSession;
				int countSessionLeft = countSessionMax - countSession;
				countSessionLeft = Mathf.Clamp(countSessionLeft, 0, countSessionMax);
				m_ladderInfoSessionView.SetActive(true);
				m_labSessionLeft.text = string.Format(Localization.instance.Get("PVPLadder_RemainMatchCount"), countSessionLeft);

				// deactive worship button in friend info list when already worshiped.
				bool isLadderSelfUnworship = resp.wsflag == 0 ? true:false ;
				// A wsflag of 0 hides the worship button on the first list row; any other value
				// leaves it as is.
				if(isLadderSelfUnworship)
				{DeactiveButtonWorship();}

		}

		// 处理 get activity state 的请求
		private void OnRequestGetActivityStateComp(JsonObject data)
		{
				// handle error
				if(ErrorCodeExtension.StandardErrorHandler(data))
				{
						return ;
				}

				Debug.Log("request get activity state response is " + data);
				RespActivityState resp = data.ToString().FromJSonString<RespActivityState>();
				m_ladderInfoTimeView.SetActive(true);
				// Only state 1 with a positive end time stores the end time. Any other reply shows
				// the not-started text and hides the first row's worship button.
				m_state = resp.nState;
				if(m_state == 1 && resp.nEndTime > 0)
				{
					m_endTime = ServerTime.CPPTime2DateTime(resp.nEndTime);
				}
				else
				{
					m_labTime.text = Localization.instance.Get( "PVPLadder_SeasonNoStart" ) ;
					DeactiveButtonWorship();
				}
		}


		// click info button
		private void OnButtonClickInfo(GameObject go)
		{
				Singleton<MenuDynamicMessage>.ins.Show("DynUI_LadderRule");
		}

		private void OnBattleRecord()
		{
				Singleton<MenuPVPLadderRecord>.ins.Show();			
		} 


		/// <summary>
		/// Hides the worship button of the first row of the friend list UI only, returning true
		/// when that row exists; with no rows it does nothing and returns false.
		/// </summary>
		private bool DeactiveButtonWorship()
		{
				bool isSucc = false;
				List<UIFriendInfoUsedPVPRank> infoList = m_friendList.m_uiFriendInfoList;
				if(infoList != null && infoList.Count > 0)
				{
						UIFriendInfoUsedPVPRank info = infoList[0];
						if(info != null)
						{
								info.m_btnWorship.gameObject.SetActive(false);
								isSucc = true;
						}
				}
				return isSucc ;
		}
}
