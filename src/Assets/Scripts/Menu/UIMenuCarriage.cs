/*
 * Drives the carriage screen for the local player's carriages, each with a maid crew, a state
 * (idle, collecting, ready to harvest) and a damage count. Initialize loads each carriage's crew
 * into m_maidLists and sizes the seat grid. Every later change then goes through UpdateMenu, which
 * redraws lock icons, the status tab, the OK button, damage and seats for the carriage in
 * m_curCarriageID. The OK button starts, speeds up or harvests an expedition depending on state.
 * In the local connection state these edits are written straight into CarriageInfo; otherwise a
 * server request is sent and its reply handler calls UpdateMenu. Crew edits live only in
 * m_maidLists until an expedition start sends the current crew or OnBack sends all crews in one
 * setMembers request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJson;

public class UIMenuCarriage : MenuRootController {

	/////////////////////////////////////////////////
	// Component Declaration
	/////////////////////////////////////////////////

	// OK Button
	[UIComponentAttribute ("btnOKIcon", true)]
	private UISprite m_sprOKIcon;

	[UIComponentAttribute ("btnOKLabel", true)]
	private UILabel m_lbOK;

	// Maids
	[UIComponentAttribute ("MaidGrid", true)]
	private UIGrid m_grid;

	// Carriage
	[UIComponentAttribute ("CarriageAnim", true)]
	private UISpriteAnimation m_carriageAnim;

	// Damage
	[UIComponentAttribute ("lbDamage", true)]
	private UILabel m_lbDamage;

	// Status Info
	[UIComponentAttribute ("tabIdle", true)]
	private UITabPage m_tabIdle;

	[UIComponentAttribute ("lbFare", true)]
	private UILabel m_lbFare;

	[UIComponentAttribute ("lbMoney", true)]
	private UILabel m_lbMoney;

	[UIComponentAttribute ("tabCollect", true)]
	private UITabPage m_tabCollect;

	[UIComponentAttribute ("lbCollectCountdown", true)]
	private UILabel m_lbCollectCountdown;

	[UIComponentAttribute ("tabHarvest", true)]
	private UITabPage m_tabHarvest;

	// Carriage Buttons
	[UIComponentAttribute ("btnCarriage1", false)]
	private Transform m_transCarriage1;

	[UIComponentAttribute ("btnCarriage2", false)]
	private Transform m_transCarriage2;

	[UIComponentAttribute ("btnCarriage3", false)]
	private Transform m_transCarriage3;

	[UIComponentAttribute ("spCarriageLight", false)]
	private UISprite m_spCarriageLight;

	[UIComponentAttribute ("carriageLock2", false)]
	private Transform m_transCarriageLock2;

	[UIComponentAttribute ("carriageLock3", false)]
	private Transform m_transCarriageLock3;

	/////////////////////////////////////////////////
	// Local Fields
	/////////////////////////////////////////////////
	
	private int m_curCarriageID = 1;
	/// <summary>
	/// One crew list per carriage, indexed by carriage ID minus one (IDs 1..3 map to slots 0..2).
	/// Entries may be null where a maid was removed from a seat.
	/// </summary>
	private List<MaidInfo>[] m_maidLists = new List<MaidInfo>[] { new List<MaidInfo> (), new List<MaidInfo> (), new List<MaidInfo> () };

	/// <summary>
	/// Fare of the current carriage's crew, summed in UpdateCarriageInfo and checked against the
	/// player's money in OnOK. It is recalculated only while the carriage is Idle.
	/// </summary>
	private int m_curFare;

	/// <summary>
	/// Profile snapshot taken just before a speed-up or harvest request; OnHarvestExpedition passes
	/// it with the reply to CKReward.GetRewards.
	/// </summary>
	private ProfileInfo m_oldPlayerProfile = new ProfileInfo ();

	/////////////////////////////////////////////////
	// Local Methods
	/////////////////////////////////////////////////

	private Transform GetCarriageButton (int id)
	{
		// Maps carriage IDs 1 to 3 to their buttons; any other ID gives null.
		switch (id) {
		case 1:
			return m_transCarriage1;
		case 2:
			return m_transCarriage2;
		case 3:
			return m_transCarriage3;
		default:
			return null;
		}
	}

	public void Initialize ()
	{
		// 设置Maid模版的Garbage组件
		Transform childTrans = m_grid.transform.GetChild (0);
		// The existing comment calls this child the seat template, so the component goes on it
		// before the grid is resized. UpdateMaidList later reads the component from every seat
		// with GetComponent.
		UICarriageMaidInfo comp = childTrans.gameObject.AddComponent<UICarriageMaidInfo> ();
		// If any tagged field of the seat component cannot be bound, an error box is shown with
		// Unload as its callback, and setup stops before any data is loaded.
		if (!UIComponentAttribute.InitComponents (comp.gameObject, comp)) {
			Debug.LogError ("Not all fields initialized: UICarriageMaidInfo", comp.gameObject);
			Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("ERR_-2000"), string.Empty, UIWidget.Pivot.Center, Unload);
			return;
		}

		// 获取押运员列表
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		// Crews are loaded per slot 0..MaxCarriageCount-1, matching the ID-minus-one indexing used
		// everywhere else.
		for (int i = 0, cnt = CarriageInfo.MaxCarriageCount; i < cnt; ++i) {
			CarriageInfo crgInfo = CarriageInfo.GetCarriageInfo (player, i);
			m_maidLists [i] = crgInfo.GetMaids (player);
		}

		// 设置押运员数量
		int seatCount = CarriageInfo.MaxSeatCount;
		// The grid always holds MaxSeatCount seats. Seats that are not yet opened are hidden or
		// shown as unlockable by UpdateMaidList rather than removed.
		MonoUtil.SetChildCount (m_grid.transform, null, seatCount);
		m_grid.repositionNow = true;

		// 增加可突发按钮
		if (m_transCarriage1 != null) {
			m_transCarriage1.gameObject.SetActive (true);
			m_transCarriage1.gameObject.AddComponent<UIGameHint> ().m_hintType = E_HintType.CollectComplete1;
		}
		if (m_transCarriage2 != null) {
			m_transCarriage2.gameObject.SetActive (true);
			m_transCarriage2.gameObject.AddComponent<UIGameHint> ().m_hintType = E_HintType.CollectComplete2;
		}
		if (m_transCarriage3 != null) {
			m_transCarriage3.gameObject.SetActive (true);
			m_transCarriage3.gameObject.AddComponent<UIGameHint> ().m_hintType = E_HintType.CollectComplete3;
		}

		// 显示状态
		UpdateMenu ();
		// Refreshes only the damage label, every 2 seconds, starting 2 seconds after setup. The
		// method is looked up by name, so renaming UpdateDamage would stop the refresh.
		InvokeRepeating ("UpdateDamage", 2.0f, 2.0f);
		MonoSingleton<AudioManager>.ins.PlayBGM ("BGM_CarriageCollection");
	}

	private void OnResume ()
	{
		UpdateMenu ();
	}

	// 更新显示
	private void UpdateMenu ()
	{
		// Every step reads m_curCarriageID. UpdateCarriageInfo also sets m_curFare, which OnOK
		// relies on later.
		UpdateCarriageLock ();
		UpdateCarriageInfo ();
		UpdateDamage ();
		UpdateMaidList ();
	}

	// 押运车解锁显示
	private void UpdateCarriageLock ()
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;

		// Carriage 1 has no lock icon; slots 1 and 2 (carriages 2 and 3) show their lock while
		// unlocked is 0.
		CarriageInfo crgInfo2 = CarriageInfo.GetCarriageInfo (player, 1);
		if (m_transCarriageLock2 != null) {
			m_transCarriageLock2.gameObject.SetActive (crgInfo2.unlocked == 0);
		}

		CarriageInfo crgInfo3 = CarriageInfo.GetCarriageInfo (player, 2);
		if (m_transCarriageLock3 != null) {
			m_transCarriageLock3.gameObject.SetActive (crgInfo3.unlocked == 0);
		}
	}

	// 押运车状态显示
	private void UpdateCarriageInfo ()
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		// IDs are 1-based and carriage slots 0-based, hence the minus one in every lookup.
		CarriageInfo crgInfo = CarriageInfo.GetCarriageInfo (player, m_curCarriageID - 1);
		CarriageInfo.E_State state = crgInfo.State;
		// Exactly one status tab is checked per state. Any state other than Idle or Collecting
		// falls into the harvest branch.
		if (state == CarriageInfo.E_State.Idle) {
			m_tabIdle.isChecked = true;
			m_tabCollect.isChecked = false;
			m_tabHarvest.isChecked = false;

			CarriageAnimIdle ();
			m_lbMoney.text = player.profile.money.ToString () + "cc";
			m_curFare = 0;
			// Fare is the sum, over seated maids, of the cost in carriageCollects at index rarity
			// minus one, with null seats skipped. For example, two maids of rarity 1 and 3 whose
			// entries cost 100 and 300 give a fare of 400cc.
			foreach (MaidInfo maidInfo in m_maidLists[m_curCarriageID - 1]) {
				if (maidInfo != null) {
					m_curFare += StaticConfigure.ins.carriageCollects [maidInfo.CachedConf.rarity - 1].cost;
				}
			}
			m_lbFare.text = m_curFare.ToString () + "cc";

			m_sprOKIcon.spriteName = "icon_collect_begin";
			m_sprOKIcon.MakePixelPerfect ();
			m_lbOK.text = Localization.instance.Get ("CRG_Start");
		} else if (state == CarriageInfo.E_State.Collecting) {
			m_tabIdle.isChecked = false;
			m_tabCollect.isChecked = true;
			m_tabHarvest.isChecked = false;

			CarriageAnimRun ();
			// A countdown is attached to the label on each redraw while collecting. It targets the
			// harvest time and has UpdateMenu as its callback, so the screen can redraw when it
			// fires.
			UICountdown countDown = UICountdown.AttachTo (m_lbCollectCountdown.gameObject);
			countDown.Set (crgInfo.HarvestTime);
			countDown.callBack = UpdateMenu;

			m_sprOKIcon.spriteName = "icon_refresh";
			m_sprOKIcon.MakePixelPerfect ();
			m_lbOK.text = Localization.instance.Get ("CRG_SpeedUp");
		} else {
			m_tabIdle.isChecked = false;
			m_tabCollect.isChecked = false;
			m_tabHarvest.isChecked = true;

			CarriageAnimIdle ();

			m_sprOKIcon.spriteName = "icon_collect_end";
			m_sprOKIcon.MakePixelPerfect ();
			m_lbOK.text = Localization.instance.Get ("CRG_Collect");
		}
	}

	// 押运车耐久显示
	private void UpdateDamage ()
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		CarriageInfo crgInfo = CarriageInfo.GetCarriageInfo (player, m_curCarriageID - 1);
		// The localized format receives current damage as argument 0 and its limit as argument 1.
		m_lbDamage.text = string.Format (Localization.instance.Get ("CRG_DamageDisplay"), crgInfo.CurDamage, crgInfo.CurDamageLimit);
	}

	// 押运员列表显示
	private void UpdateMaidList ()
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		CarriageInfo crgInfo = CarriageInfo.GetCarriageInfo (player, m_curCarriageID - 1);
		CarriageInfo.E_State state = crgInfo.State;

		int seatCount = CarriageInfo.MaxSeatCount;
		int openedSeatCount = crgInfo.CurSeatCount;

		// Each seat is open and filled, open and empty, or not yet opened. Unopened seats are
		// offered for unlock only while Idle and are hidden otherwise. For example, with 5 seats,
		// 3 opened and a crew list of 2: seats 0 and 1 show maids, seat 2 is empty, and seats 3
		// and 4 are unlock buttons when idle.
		for (int i = 0; i < seatCount; ++i) {
			Transform childTrans = m_grid.transform.GetChild (i);
			UICarriageMaidInfo uiMaid = childTrans.GetComponent<UICarriageMaidInfo> ();
			if (i < openedSeatCount) {
				// The crew list can be shorter than the opened seats or hold nulls left by
				// removals, so both cases are checked before reading.
				if (i < m_maidLists[m_curCarriageID - 1].Count && m_maidLists[m_curCarriageID - 1][i] != null) {
					uiMaid.SetStateSelected (m_maidLists[m_curCarriageID - 1][i]);
				} else {
					uiMaid.SetStateEmpty ();
				}
			} else {
				if (state == CarriageInfo.E_State.Idle) {
					uiMaid.SetStateToUnlock ();
				} else {
					uiMaid.SetStateHide ();
				}
			}
		}
	}

	// 押运车状态动画
	private void CarriageAnimIdle ()
	{
		// Idle and running animations differ only in sprite prefix and speed (4 versus 8 frames
		// per second); a missing animation component is tolerated.
		if (m_carriageAnim != null) {
			m_carriageAnim.namePrefix = "TuIR";
			m_carriageAnim.framesPerSecond = 4;
		}
	}
	private void CarriageAnimRun ()
	{
		if (m_carriageAnim != null) {
			m_carriageAnim.namePrefix = "TuR";
			m_carriageAnim.framesPerSecond = 8;
		}
	}

	// 解锁押运车
	private void UnlockCarriage ()
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		// Unlocks carriages in order, whichever one was clicked: carriage 2 if it is still locked,
		// otherwise carriage 3. So clicking carriage 3 while carriage 2 is locked offers to unlock
		// carriage 2.
		CarriageInfo crgInfo = CarriageInfo.GetCarriageInfo (player, 1);
		if (crgInfo.unlocked != 0) {
			crgInfo = CarriageInfo.GetCarriageInfo (player, 2);
		}

		// 获取解锁条件
		CarriageUnlockConfigure unlockConf = StaticConfigure.ins.carriageUnlocks.Find (x => x.id == crgInfo.id - 1);
		// crgInfo.id is 1-based (it indexes m_maidLists after subtracting one), so carriage 2
		// looks up unlock config id 1. When no config exists, the carriage cannot be unlocked.
		if (unlockConf == null) {
			Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_CannotUnlockCarriage"), string.Empty, UIWidget.Pivot.Center, null);
			return;
		}

		// Check anything
		if (unlockConf.vip > player.profile.vipLv) {
			// A VIP level below the requirement stops the unlock. Confirming the box opens the
			// store's gold exchange page instead.
			Singleton<MenuMessageBox>.ins.Show (string.Format (Localization.instance.Get ("CRG_CarriageVIPNotEnough"), unlockConf.vip), string.Empty, (delegate(bool flag) {
				if (flag) {
					Singleton<MenuStore>.ins.Show (MenuStore.StorePage.ExchangeGold);
				}
			}), UIWidget.Pivot.Center);
			return;
		}

		// 确定消耗
		if (unlockConf.cost > 0) {
			// The prompt shows the cost and current gold. Gold is checked only after the player
			// confirms, against the value at that moment. A cost of zero or less skips the prompt
			// entirely.
			Singleton<MenuMessageBox>.ins.Show (string.Format (Localization.instance.Get ("CRG_UnlockCarriageConfirm"), unlockConf.cost, player.profile.gold), string.Empty, (flag) => {
				if (flag) {
					if (unlockConf.cost > player.profile.gold) {
						Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("PVPMaid_GoldNotEnough"), string.Empty, UIWidget.Pivot.Center, null);
						return;
					}
					SendUnlockCarriageRequest (crgInfo);
				}
			}, UIWidget.Pivot.Center);
		} else {
			SendUnlockCarriageRequest (crgInfo);
		}
	}

	// 发送解锁
	private void SendUnlockCarriageRequest (CarriageInfo crgInfo)
	{
		// In the local connection state the unlock is written to the in-memory CarriageInfo with
		// no server round trip.
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local) {
			crgInfo.unlocked = 1;
			UpdateMenu ();
			return;
		}
		JsonObject data = new JsonObject ();
		// The server receives the 1-based carriage id as the index.
		data.Add ("index", crgInfo.id);
		MonoSingleton<WWWConnect>.ins.Request ("area.carriageHandler.unlockCarriage", data, E_SignalType.OnPlayerChange, OnCarriageUnlocked);
	}

	// 解锁押运车返回
	private void OnCarriageUnlocked (JsonObject data)
	{
		// A true result from StandardErrorHandler means the reply was an error, so neither the
		// success box nor the redraw happens.
		if (data.StandardErrorHandler ()) {
			return;
		}

		Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_CarriageUnlocked"), string.Empty, UIWidget.Pivot.Center, null);
		UpdateMenu ();
	}

	// 切换押运队
	private void SwitchCarriage (int id)
	{
		// Clicking the carriage that is already selected does nothing.
		if (m_curCarriageID == id) {
			return;
		}

		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		CarriageInfo crgInfo = CarriageInfo.GetCarriageInfo (player, id - 1);
		// Carriage 1 is never treated as locked. Clicking a locked carriage starts the unlock flow
		// instead, and m_curCarriageID stays unchanged.
		if (id != 1 && crgInfo.unlocked == 0) {
			UnlockCarriage ();
			return;
		}

		m_curCarriageID = id;
		if (m_spCarriageLight != null) {
			// Setting parent keeps the light's world position and scale. Both local values are
			// therefore reset to centre the light on the new button at 150 by 150.
			m_spCarriageLight.cachedTransform.parent = GetCarriageButton (id);
			m_spCarriageLight.cachedTransform.localPosition = Vector3.zero;
			m_spCarriageLight.cachedTransform.localScale = new Vector3 (150.0f, 150.0f, 1.0f);
		}

		UpdateMenu ();
	}

	// 身份牌点击
	private void OnCarriage1 ()
	{
		SwitchCarriage (1);
	}

	private void OnCarriage2 ()
	{
		SwitchCarriage (2);
	}

	private void OnCarriage3 ()
	{
		SwitchCarriage (3);
	}

	// 点击押运员
	private void OnMaidClicked (GameObject go)
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		CarriageInfo crgInfo = CarriageInfo.GetCarriageInfo (player, m_curCarriageID - 1);
		CarriageInfo.E_State state = crgInfo.State;

		UICarriageMaidInfo uiMaid = go.GetComponent<UICarriageMaidInfo> ();
		UICarriageMaidInfo.E_State maidState = uiMaid.State;
		// What a seat click does depends on the seat's state: an empty seat opens maid selection,
		// a filled seat removes that maid, and an unopened seat buys an extra seat. Crew changes
		// are refused while collecting or waiting to harvest.
		if (maidState == UICarriageMaidInfo.E_State.Empty) {
			if (state == CarriageInfo.E_State.Collecting) {
				Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_CannotChangeMaid"), string.Empty, UIWidget.Pivot.Center, null);
				return;
			} else if (state == CarriageInfo.E_State.ToHarvest) {
				Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_PleaseHarvestFirst"), string.Empty, UIWidget.Pivot.Center, null);
				return;
			}

			if (state == CarriageInfo.E_State.Idle) {
				// 选择押运员
				List<MaidSelNode> nodes = new List<MaidSelNode> ();
				// The first four formation entries are the front row; the SubArray(4, 8) part is
				// the combo group. The same split is applied to the tower formation.
				long[] frontMaids = player.profile.formation.SubArray (0, 4), comboMaids = player.profile.formation.SubArray (4, 8);
				long[] towerFrontMaids = player.profile.tower_formation.SubArray (0, 4), towerComboMaids = player.profile.tower_formation.SubArray (4, 8);
				// 获取其他押运队
				CarriageInfo[] otherCrgInfos = CarriageInfo.GetOtherCarriageInfos (player, m_curCarriageID - 1);
				for (int i = 0; i < player.maidList.Count; ++i) {
					MaidSelNode node = new MaidSelNode ();
					node.m_info = player.maidList [i];
					// The exclusion checks run in this order, and only the first match sets the
					// reason: non-normal type, cannot change form, town front row, town combo,
					// alchemy, tower front row, tower combo, then the other carriages' crews.
					if (node.m_info.CachedConf.Type != E_MaidType.Normal) {
						node.m_isExcluded = true;
						node.m_reason = "MAID_ReasonCannotBeSelected";
						// 城镇前排保留
					} else if (!node.m_info.CanChangeForm) {
						node.m_isExcluded = true;
						node.m_reason = "MAID_ReasonHuman";
					} else if (frontMaids.Exists (node.m_info.id)) {
						node.m_isExcluded = true;
						node.m_reason = "MAID_ReasonInFront";
						// 城镇连携保留
					} else if (comboMaids.Exists (node.m_info.id)) {
						node.m_isExcluded = true;
						node.m_reason = "MAID_ReasonInCombo";
					} else if (player.profile.alchemyformation.Exists (node.m_info.id)) {
						node.m_isExcluded = true;
						node.m_reason = "MAID_ReasonInAlchemy";
						// 竞技场前排保留
					} else if (node.m_info.towerDead == 0 && towerFrontMaids.Exists (node.m_info.id)) {
						node.m_isExcluded = true;
						node.m_reason = "MAID_ReasonInTowerFront";
						// 竞技场连携保留
					} else if (towerComboMaids.Exists (node.m_info.id)) {
						node.m_isExcluded = true;
						node.m_reason = "MAID_ReasonInTowerCombo";
						// 其他押运队保留
					} else if (m_maidLists [otherCrgInfos [0].id - 1].Exists (x => x != null && x.configid == node.m_info.configid)) {
						node.m_isExcluded = true;
						node.m_reason = string.Format (Localization.instance.Get ("CRG_ReasonInCarriage"), Localization.instance.Get ("CRG_Carriage" + otherCrgInfos [0].id));
					} else if (m_maidLists [otherCrgInfos [1].id - 1].Exists (x => x != null && x.configid == node.m_info.configid)) {
						node.m_isExcluded = true;
						node.m_reason = string.Format (Localization.instance.Get ("CRG_ReasonInCarriage"), Localization.instance.Get ("CRG_Carriage" + otherCrgInfos [1].id));
						// 当前队员
					} else if (m_maidLists [m_curCarriageID - 1].Exists (x => x != null && x.id == node.m_info.id)) {
						node.m_isSelected = true;
					}
					nodes.Add (node);
				}
				// The selection result comes back through OnMaidSelected, which replaces the whole
				// crew list.
				Singleton<MenuMaidSelection>.ins.Show (nodes, crgInfo.CurSeatCount, 0, 0, false, OnMaidSelected);
			}

		} else if (maidState == UICarriageMaidInfo.E_State.Selected) {
			if (state == CarriageInfo.E_State.Collecting) {
				Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_CannotChangeMaid"), string.Empty, UIWidget.Pivot.Center, null);
				return;
			} else if (state == CarriageInfo.E_State.ToHarvest) {
				Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_PleaseHarvestFirst"), string.Empty, UIWidget.Pivot.Center, null);
				return;
			}

			if (state == CarriageInfo.E_State.Idle) {
				// 队伍删人
				int index = -1;
				// Finds the first seat holding the clicked maid and sets it to null rather than
				// removing it, so later seats keep their positions.
				for (int i = 0; i < m_maidLists[m_curCarriageID - 1].Count; ++i) {
					if (m_maidLists[m_curCarriageID - 1][i] != null && m_maidLists[m_curCarriageID - 1][i].id == uiMaid.Maid.id) {
						index = i;
						break;
					}
				}
				if (index != -1) {
					m_maidLists[m_curCarriageID - 1][index] = null;
				}
				UpdateMenu ();
			}

		} else if (maidState == UICarriageMaidInfo.E_State.ToUnlock) {
			// 增加空位
			CarriageAddSeatConfigure seatConf = crgInfo.CurAddSeatConf;
			// A null CurAddSeatConf means no further seat can be added.
			if (seatConf == null) {
				Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_SeatMax"), string.Empty, UIWidget.Pivot.Center, null);
				return;
			} else if (seatConf.vip > player.profile.vipLv) {
				Singleton<MenuMessageBox>.ins.Show (string.Format (Localization.instance.Get ("CRG_SeatVIPNotEnough"), seatConf.vip), string.Empty, (delegate(bool flag) {
					if (flag) {
						Singleton<MenuStore>.ins.Show (MenuStore.StorePage.ExchangeGold);
					}
				}), UIWidget.Pivot.Center);
				return;
			}

			// Gold is rechecked after the player confirms. Local mode raises seatExtendCount
			// directly. Online, the server extends the current carriage, and its reply reuses
			// OnStartExpedition, which redraws the screen and also plays the carriage sound.
			Singleton<MenuMessageBox>.ins.Show (string.Format (Localization.instance.Get ("CRG_AddSeatConfirm"), seatConf.cost, player.profile.gold), string.Empty, (flag) => {
				if (flag) {
					if (seatConf.cost > player.profile.gold) {
						Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("PVPMaid_GoldNotEnough"), string.Empty, UIWidget.Pivot.Center, null);
						return;
					}

					if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local) {
						crgInfo.seatExtendCount++;
						UpdateMenu ();
					} else {
						JsonObject data = new JsonObject ();
						data.Add ("index", m_curCarriageID);
						MonoSingleton<WWWConnect>.ins.Request ("area.carriageHandler.extendCarriage", data, E_SignalType.OnPlayerChange, OnStartExpedition);
					}
				}
			}, UIWidget.Pivot.Center);
		}
	}

	// 选择押运员结果
	private void OnMaidSelected (long[] maidIDs)
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		// The whole crew of the current carriage is replaced by the player's maids that match the
		// returned ids.
		m_maidLists [m_curCarriageID - 1] = MaidInfo.GetMaidsByID (player.maidList, maidIDs);
		UpdateMenu ();
	}

	// OK按钮点击
	private void OnOK ()
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		CarriageInfo crgInfo = CarriageInfo.GetCarriageInfo (player, m_curCarriageID - 1);
		CarriageInfo.E_State state = crgInfo.State;

		if (state == CarriageInfo.E_State.Idle) {
			List<long> maidIDs = MaidInfo.GetMaidIDList (m_maidLists[m_curCarriageID - 1]);
			// The checks run in order: empty crew, fare against money, then damage at or over its
			// limit. The first one that fails shows its message and stops the start.
			if (maidIDs.Count == 0) {
				Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_NoMaidsSelected"), string.Empty, UIWidget.Pivot.Center, null);
				return;
			}
			// m_curFare holds the value computed by the last Idle redraw.
			if (m_curFare > player.profile.money) {
				Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("PVPMaid_MoneyNotEnough"), string.Empty, UIWidget.Pivot.Center, null);
				return;
			}
			if (crgInfo.CurDamage >= crgInfo.CurDamageLimit) {
				Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_DamageReachedLimit"), string.Empty, UIWidget.Pivot.Center, null);
				return;
			}

			if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local) {
				// Local mode sets the raw state to 1 and a harvest time ten seconds from now, then
				// redraws.
				crgInfo.state = 1;
				crgInfo.harvestTime = ServerTime.DateTime2CPPTime (ServerTime.Now.AddSeconds (10.0));
				UpdateMenu ();
			} else {
				// Online, the region menu opens first with the carriage's current region. The
				// start request is sent only when that menu's OK returns a region id, and it
				// carries the maid ids gathered before the menu opened.
				Singleton<MenuCarriageRegion>.ins.Show(crgInfo.region, (regionID) => {
					JsonObject data = new JsonObject ();
					data.Add ("index", m_curCarriageID);
					data.Add ("members", maidIDs.ToArray());
					data.Add ("region", regionID);
					MonoSingleton<WWWConnect>.ins.Request ("area.carriageHandler.startExpedition", data, E_SignalType.OnPlayerChange, OnStartExpedition);
				});
			}

		} else if (state == CarriageInfo.E_State.Collecting) {
			// Speed-up has no local-mode branch. Online, it prompts with the cost of the current
			// cooldown reset.
			if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local) {
				CarriageColldownResetConfigure cdResetConf = crgInfo.CurCDResetConf;
				Singleton<MenuMessageBox>.ins.Show (string.Format (Localization.instance.Get ("CRG_CDResetConfirm"), cdResetConf.cost, player.profile.gold), string.Empty, (flag) => {
					if (!flag) {
						return;
					}
					if (cdResetConf.cost > player.profile.gold) {
						Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("PVPMaid_GoldNotEnough"), string.Empty, UIWidget.Pivot.Center, null);
						return;
					}
					// The backup is taken only after the gold check passes, just before the
					// request, so the reward comparison starts from the pre-request profile.
					m_oldPlayerProfile = CKReward.ProfileBackup (player.profile);

					JsonObject data = new JsonObject ();
					data.Add ("index", m_curCarriageID);
					MonoSingleton<WWWConnect>.ins.Request ("area.carriageHandler.speedUpHarvest", data, E_SignalType.OnPlayerChange, OnHarvestExpedition);
				}, UIWidget.Pivot.Center);
			}

		} else {
			// Harvest in local mode just sets the raw state to 0. Online, the profile is backed up
			// first so OnHarvestExpedition can work out the rewards.
			if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local) {
				crgInfo.state = 0;
				UpdateMenu ();
			} else {
				m_oldPlayerProfile = CKReward.ProfileBackup (player.profile);

				JsonObject data = new JsonObject ();
				data.Add ("index", m_curCarriageID);
				MonoSingleton<WWWConnect>.ins.Request ("area.carriageHandler.harvestExpedition", data, E_SignalType.OnPlayerChange, OnHarvestExpedition);
			}
		}
	}

	// OK按钮回调
	private void OnStartExpedition (JsonObject data)
	{
		// This handler serves both the expedition start reply and the add-seat reply.
		if (data.StandardErrorHandler ()) {
			return;
		}

		UpdateMenu ();
		MonoSingleton<AudioManager>.ins.PlaySFX ("SFX_Carriage", 0.0f);
	}

	private void OnHarvestExpedition (JsonObject data)
	{
		if (data.StandardErrorHandler ()) {
			return;
		}

		// 获取奖励
		List<CKReward> rewards = CKReward.GetRewards (m_oldPlayerProfile, data);
		// Rewards come from the backup taken in OnOK together with the reply data.
		Singleton<MenuReward>.ins.Show (rewards);

		UpdateMenu ();
	}

	// 维修押运队
	private void OnRepair ()
	{
		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		CarriageInfo crgInfo = CarriageInfo.GetCarriageInfo (player, m_curCarriageID - 1);
		CarriageInfo.E_State state = crgInfo.State;
		// The repair menu opens only while the carriage is Idle.
		if (state == CarriageInfo.E_State.Collecting) {
			Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_CannotRepair"), string.Empty, UIWidget.Pivot.Center, null);
			return;
		} else if (state == CarriageInfo.E_State.ToHarvest) {
			Singleton<MenuMessageBox>.ins.Show (Localization.instance.Get ("CRG_PleaseHarvestFirst"), string.Empty, UIWidget.Pivot.Center, null);
			return;
		}

		Singleton<MenuCarriageRepair>.ins.Show(m_curCarriageID);
	}

	private void OnBack ()
	{
		// Leaving sends every carriage's crew as members1, members2 and so on in one request, and
		// unloads only on a successful reply. In local mode the screen unloads without saving the
		// crews.
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local) {
			Unload ();
		} else {
			JsonObject data = new JsonObject ();
			for (int i = 0, cnt = CarriageInfo.MaxCarriageCount; i < cnt; ++i) {
				data.Add ("members" + (i + 1).ToString (), MaidInfo.GetMaidIDList (m_maidLists[i]).ToArray ());
			}
			MonoSingleton<WWWConnect>.ins.Request ("area.carriageHandler.setMembers", data, E_SignalType.OnPlayerChange, (JsonObject obj) => {
				if (obj.StandardErrorHandler ()) {
					return;
				}
				Unload ();
			});
		}
	}

	/////////////////////////////////////////////////
	// MonoBehavior
	/////////////////////////////////////////////////

	private void OnDestroy ()
	{
		// Lobby music replaces the carriage BGM set in Initialize, but only if the lobby exists
		// and is showing.
		if (Singleton<MenuLobby>.HasInstance && Singleton<MenuLobby>.ins.IsShown) {
			MonoSingleton<AudioManager>.ins.PlayBGM ("BGM_LobbyExplore");
		}
	}
}
