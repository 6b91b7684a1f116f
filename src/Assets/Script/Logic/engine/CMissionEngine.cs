/*
 * Runs a story mission as an ordered list of entities (dialogs, PVE battles, explore stages and
 * tutorials), built locally from mission configuration in local mode or received from the server
 * otherwise. StartCurrentMission fills m_entityDataArray and resets m_entityDataIndex, StartEntity
 * launches the entity at that index, and the static completion handlers route back through
 * PlayerInfoManager.ins.MissionEngine into FinishEntityHandler, which advances the index. Online,
 * each finished entity is reported to the server, and OnFinishEntity's action decides whether to
 * advance, show rewards or show failure. Recall replays a mission's dialogs or tutorials without
 * contacting the server.
 */
using UnityEngine;
using System.Collections;
using SimpleJson;
using CodeTitans.JSon;
using ProtoBuf;

/// <summary>
/// Reply shape of area.missionHandler.startMission, read by OnStartCurrentMission; entityDataArray
/// starts as an empty array when constructed.
/// </summary>
[JSonSerializable, ProtoContract]
public class EntityDataStruct
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing = true)]
	public EntityData[] entityDataArray = new EntityData[0];
	[ProtoMember(2), JSonMember(SuppressThrowWhenMissing = true)]
	public int dialogFail;
	/// <summary>
	/// Copied to m_buddy and passed to BattleProxy.StartPVEBattle with E_BattleAssistType.NPC for
	/// every battle entity of the mission.
	/// </summary>
	[ProtoMember(3), JSonMember(SuppressThrowWhenMissing = true)]
	public int buddy; // 指定したmaidIdを俺(NPC)としてバトルに参加させる
}

/// <summary>
/// One step of a mission. state is the mission state (0 to 6) it was built from, type is an
/// E_EntityType, value holds the dialog or tutorial id, boss holds the battle id, and level and
/// stage are passed on for explore entities.
/// </summary>
[JSonSerializable, ProtoContract]
public class EntityData
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing = true)]
	public int state;
	[ProtoMember(2), JSonMember(SuppressThrowWhenMissing = true)]
	public int type;
	[ProtoMember(3), JSonMember(SuppressThrowWhenMissing = true)]
	public int value;
	[ProtoMember(4), JSonMember(SuppressThrowWhenMissing = true)]
	public int boss;
	[ProtoMember(5), JSonMember(SuppressThrowWhenMissing = true)]
	public int level;
	[ProtoMember(6), JSonMember(SuppressThrowWhenMissing = true)]
	public int stage;
	[ProtoMember(7), JSonMember(SuppressThrowWhenMissing = true)]
	public int time;
}

/// <summary>
/// chapter -1 marks a mission that is not started, and state 0 marks one that is still locked;
/// state also picks the first mission state used when building or requesting the entity list.
/// </summary>
[ProtoContract, JSonSerializable]
public class MissionInfo
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing = true)]
	public int chapter;
	[ProtoMember(2), JSonMember(SuppressThrowWhenMissing = true)]
	public int missionId;
	[ProtoMember(3), JSonMember(SuppressThrowWhenMissing = true)]
	public int state;
}

/// <summary>
/// Reply of area.missionHandler.finishEntity; action is read as an E_EntityFinishAction, and the
/// numbered fields form five reward slots.
/// </summary>
[ProtoContract, JSonSerializable]
public class FinishEntity
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing = true)]
	public int action;
	[ProtoMember(2), JSonMember(SuppressThrowWhenMissing = true)]
	public int reward_gold;
	[ProtoMember(3), JSonMember(SuppressThrowWhenMissing = true)]
	public int reward_coin;
	[ProtoMember(4), JSonMember(SuppressThrowWhenMissing = true)]
	public int reward_fp;
	[ProtoMember(5), JSonMember(SuppressThrowWhenMissing = true)]
	public int reward_recipe;
	[ProtoMember(6), JSonMember(SuppressThrowWhenMissing = true)]
	public int type1;
	[ProtoMember(7), JSonMember(SuppressThrowWhenMissing = true)]
	public int item1;
	[ProtoMember(8), JSonMember(SuppressThrowWhenMissing = true)]
	public int quantity1;
	[ProtoMember(9), JSonMember(SuppressThrowWhenMissing = true)]
	public int type2;
	[ProtoMember(10), JSonMember(SuppressThrowWhenMissing = true)]
	public int item2;
	[ProtoMember(11), JSonMember(SuppressThrowWhenMissing = true)]
	public int quantity2;
	[ProtoMember(12), JSonMember(SuppressThrowWhenMissing = true)]
	public int type3;
	[ProtoMember(13), JSonMember(SuppressThrowWhenMissing = true)]
	public int item3;
	[ProtoMember(14), JSonMember(SuppressThrowWhenMissing = true)]
	public int quantity3;
	[ProtoMember(15), JSonMember(SuppressThrowWhenMissing = true)]
	public int type4;
	[ProtoMember(16), JSonMember(SuppressThrowWhenMissing = true)]
	public int item4;
	[ProtoMember(17), JSonMember(SuppressThrowWhenMissing = true)]
	public int quantity4;
	[ProtoMember(18), JSonMember(SuppressThrowWhenMissing = true)]
	public int type5;
	[ProtoMember(19), JSonMember(SuppressThrowWhenMissing = true)]
	public int item5;
	[ProtoMember(20), JSonMember(SuppressThrowWhenMissing = true)]
	public int quantity5;

	/// <summary>
	/// Each of these three properties builds a new array on every call, in slot order 1 to 5, so
	/// index i of each refers to the same reward slot, and writing into a returned array leaves the
	/// fields unchanged.
	/// </summary>
	public int[] rewardsType
	{
		get { return new int[]{type1, type2, type3, type4, type5}; }
	}

	public int[] rewardsItem
	{
		get { return new int[]{item1, item2, item3, item4, item5}; }
	}
	
	public int[] rewardsQuantity
	{
		get { return new int[]{quantity1, quantity2, quantity3, quantity4, quantity5}; }
	}
}

public class CMissionEngine
{
	public delegate void FinishEntityDelegate();

	/// <summary>
	/// Replaced as a whole by OnMissionInfo online; changed field by field by SetMissionInfo and
	/// FinishMissionHandler.
	/// </summary>
	private MissionInfo		m_missionInfo;
	private EntityData[] 	m_entityDataArray;
	/// <summary>
	/// Position in m_entityDataArray of the entity now running; each finish path reads it before
	/// moving it forward.
	/// </summary>
	private int				m_entityDataIndex;
	/// <summary>
	/// Set by StartEntity and StartRecallEntity and cleared by FinishEntityHandler, so a second
	/// completion callback for the same entity is ignored locally and logged as an error online.
	/// </summary>
	private bool			m_wait4callback;
	/// <summary>
	/// Set before each finishEntity report and cleared for dialog and tutorial entities that are
	/// not the last, which lets the client advance without waiting for the reply.
	/// </summary>
	private bool			m_wait4server;
	private int				m_dialogFail;
	private int				m_buddy;

	/// <summary>
	/// In local mode the engine starts at chapter 2, mission 1, state 0; online the fields stay
	/// zero until SetMissionInfo or OnMissionInfo fills them.
	/// </summary>
	public				CMissionEngine()
	{
		m_missionInfo = new MissionInfo();
		if (WWWConnect.ins.State == E_ConnectionState.Local)
		{
			m_missionInfo.chapter = 2;
			m_missionInfo.missionId = 1;
			m_missionInfo.state = 0;	// not completed
		}
	}
	
	/// <summary>
	/// Argument order is id, state, chapter, not the field order of MissionInfo.
	/// </summary>
	public void			SetMissionInfo(int id, int state, int chapter)
	{
		Debug.Log("CMissionEngine.SetMissionInfo : id : " + id + " , state : " + state + " , chapter : " + chapter);
		m_missionInfo.missionId = id;
		m_missionInfo.state = state;
		m_missionInfo.chapter = chapter;
	}

	public int 			GetMissionId()
	{
		return m_missionInfo.missionId;
	}
	
	public void			Init()
	{
	}
	
	/// <summary>
	/// Local mode shows the menu straight away from stored info; online the menu is shown only once
	/// OnMissionInfo receives the reply.
	/// </summary>
	public void 		EnterMissionMenu()
	{
		if (WWWConnect.ins.State == E_ConnectionState.Local)
		{
			Singleton<MenuMission>.ins.Show(m_missionInfo.missionId);
		}
		else
		{
			Debug.Log("CMissionEngine.EnterMissionMenu");

			JsonObject data = new JsonObject();
			WWWConnect.ins.Request("area.missionHandler.getMissionInfo", data, E_SignalType.OnMissionInfo, OnMissionInfo);
		}
	}
	
	/// <summary>
	/// The reply replaces m_missionInfo entirely, then one of three menu states is shown: chapter
	/// -1 shows the not-started text, state 0 shows a lock message, and any other state shows the
	/// mission as runnable.
	/// </summary>
	void				OnMissionInfo(JsonObject data)
	{
		Debug.Log("CMissionEngine.OnMissionInfo");

		if (data.StandardErrorHandler())
			return;
		
		m_missionInfo = data.ToString().FromJSonString<MissionInfo>();

		Debug.Log(string.Format("OnMissionInfo chapter = {0},missionId = {1},state = {2}",
		                        m_missionInfo.chapter, m_missionInfo.missionId, m_missionInfo.state));

		Singleton<MenuMission>.ins.Show(m_missionInfo.missionId);
		if (m_missionInfo.chapter == -1) // mission is not started
			Singleton<MenuMission>.ins.SetMissionState(false, Localization.instance.Get("Mission_MaidWord2"), false, string.Empty);
		else if (m_missionInfo.state == 0)
		{
			MissionConfigure mc = StaticConfigure.ins.missions.Find(x => x.id==m_missionInfo.missionId);
			string lock_str = string.Empty;
			// Missions with condition items list their localized names in Mission_Lock2 after the
			// required level; otherwise Mission_Lock1 carries only the level.
			if (mc.ConditionItems.Length > 0)
			{
				string item_str = string.Empty;
				foreach (ItemConfigure item in mc.ConditionItems)
				{
					// The space goes only between names, so items A and B give "A B" with no
					// leading or trailing space.
					if (!string.IsNullOrEmpty(item_str))
						item_str += " ";
					item_str += Localization.instance.Get(item.ItemName);
				}

				lock_str = string.Format(Localization.instance.Get("Mission_Lock2"), mc.condition_level, item_str);
			}
			else
			{
				lock_str = string.Format(Localization.instance.Get("Mission_Lock1"), mc.condition_level);
			}
			Singleton<MenuMission>.ins.SetMissionState(false, string.Empty, true, lock_str);
		}
		else
			Singleton<MenuMission>.ins.SetMissionState(true, Localization.instance.Get("Mission_MaidWord1"), false, string.Empty);
	}
	
	/// <summary>
	/// Walks mission states from currentState up to 6 inclusive and turns every nonzero dialog id
	/// into a dialog entity; a zero id means that state has no dialog. For example, currentState 2
	/// with dialogs only at states 2 and 5 yields two entities with state 2 and 5. A currentState
	/// above 6 yields an empty list.
	/// </summary>
	public ArrayList	CreateMissionDialogEntityList(MissionConfigure missionConfigure, int currentState)
	{
		ArrayList entityArray = new ArrayList();
		for (int loop = currentState; loop <= 6; loop ++)
		{
			int dialogId = missionConfigure.GetDialogIdByIndex(loop);
			if (dialogId != 0)
			{
				EntityData entData = new EntityData();
				entData.state = loop;
				entData.type = (int)E_EntityType.Type_Dialog;
				entData.value = dialogId;
				entityArray.Add(entData);
			}
		}
		return (entityArray);
	}

	/// <summary>
	/// For each state the dialog entity is added before the battle entity, so the dialog of state 3
	/// plays before the battle of state 3. Battle ids go into boss, not value.
	/// </summary>
	public ArrayList	CreateMissionBattleEntityList(MissionConfigure missionConfigure, int currentState)
	{
		ArrayList EntityArray = new ArrayList();
		for (int loop = currentState; loop <= 6; loop ++)
		{
			int dialogId = missionConfigure.GetDialogIdByIndex(loop);
			if (dialogId != 0)
			{
				EntityData entData = new EntityData();
				entData.state = loop;
				entData.type = (int)E_EntityType.Type_Dialog;
				entData.value = dialogId;
				EntityArray.Add(entData);
			}
			int battleId = missionConfigure.GetBattleIdByIndex(loop);
			if (battleId != 0)
			{
				EntityData entBattle = new EntityData();
				entBattle.state = loop;
				entBattle.type = (int)E_EntityType.Type_Battle;
				entBattle.boss = battleId;
				EntityArray.Add(entBattle);
			}
		}
		return (EntityArray);
	}
	
	/// <summary>
	/// Reads the same per-state ids as dialogs through GetDialogIdByIndex but tags them
	/// Type_Newbie, so TutorialManager receives them as tutorial ids.
	/// </summary>
	public ArrayList	CreateMissionNewbieEntityList(MissionConfigure missionConfigure, int currentState)
	{
		ArrayList entityArray = new ArrayList();
		for (int loop = currentState; loop <= 6; loop ++)
		{
			int newbieId = missionConfigure.GetDialogIdByIndex(loop);
			if (newbieId != 0)
			{
				EntityData entData = new EntityData();
				entData.state = loop;
				entData.type = (int)E_EntityType.Type_Newbie;
				entData.value = newbieId;
				entityArray.Add(entData);
			}
		}
		return (entityArray);
	}
	
	public EntityData[]	CreateMissionEntityList(MissionConfigure missionConfigure, int currentState)
	{
		ArrayList entityArray = null;
		// Alchemy and explore missions use the dialog builder, so their entities are dialog
		// entities when built locally.
		switch ((E_EntityType)missionConfigure.type)
		{
		case E_EntityType.Type_Dialog:
		case E_EntityType.Type_Alchemy:
		case E_EntityType.Type_Explore:
			entityArray = CreateMissionDialogEntityList(missionConfigure, currentState);
			break;
		case E_EntityType.Type_Battle:
			entityArray = CreateMissionBattleEntityList(missionConfigure, currentState);
			break;
		case E_EntityType.Type_Newbie:
			entityArray = CreateMissionNewbieEntityList(missionConfigure, currentState);
			break;
		}

		// Copies the ArrayList into a typed array, keeping order, which is the order the finish
		// handlers walk.
		EntityData[] array = new EntityData[entityArray.Count];
		for (int loop = 0; loop < entityArray.Count; loop ++)
		{
			array[loop] = (EntityData)entityArray[loop];
		}
		return (array);
	}
	
	/// <summary>
	/// Locally the list starts at m_missionInfo.state and the first entity launches at once; online
	/// the server is given the mission id and state and returns the list to OnStartCurrentMission.
	/// </summary>
	public void			StartCurrentMission()
	{
		if (WWWConnect.ins.State == E_ConnectionState.Local)
		{
			MissionConfigure missionConfigure = StaticConfigure.ins.missions.Find(x => x.id==m_missionInfo.missionId);
			m_entityDataArray = CreateMissionEntityList(missionConfigure, m_missionInfo.state);
			m_dialogFail = missionConfigure.dialog_fail;
			m_buddy = missionConfigure.buddy;
			m_entityDataIndex = 0;

			EntityData entityData = m_entityDataArray[m_entityDataIndex];
			StartEntity(entityData);
		}
		else
		{
			JsonObject data = new JsonObject();
			data.Add("missionId", m_missionInfo.missionId);
			data.Add("state", m_missionInfo.state);
			WWWConnect.ins.Request("area.missionHandler.startMission", data, E_SignalType.OnStartMission, OnStartCurrentMission);
		}
	}
	
	/// <summary>
	/// m_wait4callback is set before launching so the completion callback is accepted. Dialogs and
	/// tutorials finish through StaticFinishEntityHandler and battles through
	/// StaticFinishBattleHandler. Explore switches game state to GS_Explore, returns to GS_Lobby,
	/// and finishes through the handler that reshows MenuMission. The builders in this class never
	/// emit Type_Explore, so such entities arrive only from OnStartCurrentMission.
	/// </summary>
	void				StartEntity(EntityData entityData)
	{
		m_wait4callback = true;
		switch ((E_EntityType)entityData.type)
		{
		case E_EntityType.Type_Dialog:
			Debug.Log("StartEntity.Type_Dialog dialog = " + entityData.value);
			SingletonProvider<PlotDialogue>.Instance.Show(entityData.value, StaticFinishEntityHandler, true, false, false);
			break;
		case E_EntityType.Type_Battle:
			{
				Debug.Log("StartEntity.Type_Battle boss = " + entityData.boss + " ,buddy = " + m_buddy);
				BattleProxy.StartPVEBattle(entityData.boss, StaticFinishBattleHandler, E_BattleAssistType.NPC, m_buddy);
			}
			break;
		case E_EntityType.Type_Explore:
			Debug.Log("StartEntity.Type_Explore");
			MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Explore), entityData.level, entityData.stage, null, typeof(GS_Lobby), (System.Action)StaticFinishEntityHandlerWithStateChange, 0, SceneType.MissionType);
			break;
		case E_EntityType.Type_Newbie:
			Debug.Log("StartEntity.Type_Newbie newbie = " + entityData.value);
			Singleton<TutorialManager>.ins.StartInMission(entityData.value, StaticFinishEntityHandler);
			break;
		}
	}
	
	/// <summary>
	/// On a server error it returns before touching any field, leaving the previous list and index
	/// in place.
	/// </summary>
	void				OnStartCurrentMission(JsonObject data)
	{
		Debug.Log("CMissionEngine.OnStartCurrentMission");
		
		if (data.StandardErrorHandler())
			return;
		
		EntityDataStruct entityDataStruct = data.ToString().FromJSonString<EntityDataStruct>();
		
		m_entityDataArray = entityDataStruct.entityDataArray;
		m_dialogFail = entityDataStruct.dialogFail;
		m_buddy = entityDataStruct.buddy;
		m_entityDataIndex = 0;

		EntityData entityData = m_entityDataArray[m_entityDataIndex];
		StartEntity(entityData);
	}

	/// <summary>
	/// The static handlers act on PlayerInfoManager.ins.MissionEngine, so that instance must be the
	/// one that started the entity. StaticFinishBattleHandler drops the battle log.
	/// </summary>
	public static void	StaticFinishEntityHandlerWithStateChange()
	{
		Singleton<MenuMission>.ins.Show();
		Debug.Log("CMissionEngine.StaticFinishEntityHandler");
		PlayerInfoManager.ins.MissionEngine.FinishEntityHandler();
	}
	public static void	StaticFinishEntityHandler()
	{
		Debug.Log("CMissionEngine.StaticFinishEntityHandler");
		PlayerInfoManager.ins.MissionEngine.FinishEntityHandler();
	}
	public static void	StaticFinishBattleHandler(BattleLog battleLog)
	{
		Debug.Log("CMissionEngine.StaticFinishEntityHandler");
		PlayerInfoManager.ins.MissionEngine.FinishEntityHandler();
	}
	/// <summary>
	/// Locally the mission completes when the finished entity has state 6 or is the last entry, and
	/// a message box then leads to StaticFinishMissionHandler; otherwise the next entity starts.
	/// Online the finished index is always reported, and a dialog or tutorial that is not final
	/// advances at once. For example, with three dialogs, finishing index 0 reports 0 and starts
	/// index 1 immediately. Battles, explores and final entities wait for OnFinishEntity.
	/// </summary>
	void				FinishEntityHandler()
	{
		if (WWWConnect.ins.State == E_ConnectionState.Local)
		{
			if (m_wait4callback)
			{
				m_wait4callback = false;
				EntityData entityData = m_entityDataArray[m_entityDataIndex];
				if (entityData.state == 6 || (m_entityDataIndex >= (m_entityDataArray.Length - 1)))
				{
					Singleton<MenuMessageBox>.ins.Show("Mission completed!\n Id = " + m_missionInfo.missionId, string.Empty, UIWidget.Pivot.Center, StaticFinishMissionHandler);
				}
				else
				{
					m_entityDataIndex ++;
					EntityData newEntityData = m_entityDataArray[m_entityDataIndex];
					StartEntity(newEntityData);
				}
			}
		}
		else
		{ 
			Debug.Log("CMissionEngine.FinishEntityHandler");

			if (m_wait4callback)
			{
				m_wait4callback = false;
				m_wait4server = true;

				JsonObject data = new JsonObject();
				data.Add("missionId", m_missionInfo.missionId);
				data.Add("arrayIndex", m_entityDataIndex);
				WWWConnect.ins.Request("area.missionHandler.finishEntity", data, E_SignalType.OnFinishEntity, OnFinishEntity);

				EntityData entityData = m_entityDataArray[m_entityDataIndex];
				switch ((E_EntityType)entityData.type)
				{
				case E_EntityType.Type_Dialog:
				case E_EntityType.Type_Newbie:
					if (!(entityData.state == 6 || (m_entityDataIndex >= (m_entityDataArray.Length - 1))))
					{
						m_wait4server = false;
					}
					break;
				}
				if (m_wait4server)
				{
				}
				else
				{
					m_entityDataIndex ++;
					// Guards against stepping past the end when the list ends without a state-6
					// entity that would have made the client wait.
					if (m_entityDataIndex >= m_entityDataArray.Length)
					{
						Debug.LogError("FinishStateHandler data error");
						return ;
					}
					EntityData newEntityData = m_entityDataArray[m_entityDataIndex];
					StartEntity(newEntityData);
				}
			}
			else
			{
				Debug.LogError("FinishStateHandler wait4callback or entityArrayindex error");
				return ;
			}
		}
	}
	
	/// <summary>
	/// AutoNextEntity does nothing because FinishEntityHandler has already advanced. NextEntity
	/// advances here for entities that waited on the server, such as battles. MissionFinished shows
	/// the rewards from this reply, and MissionFailed shows the failure result.
	/// </summary>
	void				OnFinishEntity(JsonObject data)
	{
		Debug.Log("CMissionEngine.OnFinishEntity");

		if (data.StandardErrorHandler())
			return;
		
		FinishEntity finishEntity = data.ToString().FromJSonString<FinishEntity>();
		
		Debug.Log(string.Format("OnFinishEntity action = {0}",
		                        finishEntity.action));
		
		switch ((E_EntityFinishAction)finishEntity.action)
		{
		case E_EntityFinishAction.Action_AutoNextEntity:
			break;
		case E_EntityFinishAction.Action_NextEntity:
			m_entityDataIndex ++;
			EntityData entityData = m_entityDataArray[m_entityDataIndex];
			StartEntity(entityData);
			break;
		case E_EntityFinishAction.Action_MissionFinished:
			Singleton<MenuMissionResult>.ins.Show(finishEntity, StaticFinishMissionHandler);
			break;
		case E_EntityFinishAction.Action_MissionFailed:
			Singleton<MenuMissionResult>.ins.Show(StaticFailedMissionHandler);
			break;
		}
	}


	private static void	StaticFinishMissionHandler()
	{
		Debug.Log("CMissionEngine.StaticFinishMissionHandler");
		PlayerInfoManager.ins.MissionEngine.FinishMissionHandler();
	}

	/// <summary>
	/// Locally it moves to the next mission id with state 1 and takes the chapter from that
	/// mission's configuration; online it asks for mission info again, and OnMissionInfo redraws
	/// the menu.
	/// </summary>
	private void		FinishMissionHandler()
	{
		if (WWWConnect.ins.State == E_ConnectionState.Local)
		{
			m_missionInfo.missionId ++;
			m_missionInfo.state = 1;

			MissionConfigure missionConfigure = StaticConfigure.ins.missions.Find(x => x.id==m_missionInfo.missionId);
			m_missionInfo.chapter = missionConfigure.chapter;
			
			Singleton<MenuMission>.ins.Show(m_missionInfo.missionId);
		}
		else
		{
			JsonObject data = new JsonObject();
			WWWConnect.ins.Request("area.missionHandler.getMissionInfo", data, E_SignalType.OnMissionInfo, OnMissionInfo);
		}
	}

	private static void	StaticFailedMissionHandler()
	{
		Debug.Log("CMissionEngine.StaticFailedMissionHandler");
		PlayerInfoManager.ins.MissionEngine.FailedMissionHandler();
	}
	
	/// <summary>
	/// Both modes request fresh mission info from the server, which redraws the menu through
	/// OnMissionInfo.
	/// </summary>
	private void		FailedMissionHandler()
	{
		JsonObject data = new JsonObject();
		WWWConnect.ins.Request("area.missionHandler.getMissionInfo", data, E_SignalType.OnMissionInfo, OnMissionInfo);
	}

	/// <summary>
	/// Builds from state 1 so the whole mission is replayed: tutorials for newbie missions, dialogs
	/// for all others. Battles are never included.
	/// </summary>
	public EntityData[]	CreateMissionRecallEntityList(MissionConfigure missionConfigure)
	{
		ArrayList EntityArray = null;
		if (missionConfigure.type != (int)E_EntityType.Type_Newbie)
			EntityArray = CreateMissionDialogEntityList(missionConfigure, 1);
		else
			EntityArray = CreateMissionNewbieEntityList(missionConfigure, 1);

		EntityData[] array = new EntityData[EntityArray.Count];
		for (int loop = 0; loop < EntityArray.Count; loop ++)
		{
			array[loop] = (EntityData)EntityArray[loop];
		}
		return array;
	}
	
	/// <summary>
	/// Looks up the mission by the given id and leaves m_missionInfo untouched, so recall does not
	/// change progress.
	/// </summary>
	public void			StartOneMissionRecall(int mission_id)
	{
		Debug.Log("CMissionEngine.StartOneMissionRecall mission_id " + mission_id);
		MissionConfigure missionConfigure = StaticConfigure.ins.missions.Find(x => x.id==mission_id);
		m_entityDataIndex = 0;
		m_entityDataArray = CreateMissionRecallEntityList(missionConfigure);

		EntityData entityData = m_entityDataArray[m_entityDataIndex];
		StartRecallEntity(entityData);
	}

	/// <summary>
	/// Handles only dialog and tutorial entities, which are the only types the recall builder
	/// produces, and sends each completion to FinishRecallEntityHandler.
	/// </summary>
	void				StartRecallEntity(EntityData entityData)
	{
		m_wait4callback = true;
		switch ((E_EntityType)entityData.type)
		{
		case E_EntityType.Type_Dialog:
			Debug.Log("CMissionEngine.StartRecallEntity.Type_Dialog dialog = " + entityData.value);
			SingletonProvider<PlotDialogue>.Instance.Show(entityData.value, PlayerInfoManager.ins.MissionEngine.FinishRecallEntityHandler, true, false, false);
			break;
		case E_EntityType.Type_Newbie:
			Debug.Log("CMissionEngine.StartRecallEntity.Type_Newbie newbie = " + entityData.value);
			Singleton<TutorialManager>.ins.RecallInMission(entityData.value, PlayerInfoManager.ins.MissionEngine.FinishRecallEntityHandler);
			break;
		}
	}

	/// <summary>
	/// Moves to the next entry until the last one has played and never contacts the server.
	/// </summary>
	void				FinishRecallEntityHandler()
	{
		if (m_entityDataIndex < m_entityDataArray.Length - 1)
		{
			m_entityDataIndex ++;
			EntityData entityData = m_entityDataArray[m_entityDataIndex];
			StartRecallEntity(entityData);
		}
		else
		{
			Debug.Log("CMissionEngine.FinishRecallEntityHandler : recall one mission end");
		}
	}

	/// <summary>
	/// True only when the local player's count of the item is above zero.
	/// </summary>
	public bool			CheckHaveItem(int item_id)
	{
		bool have = false;
		int count = PlayerInfoManager.ins.LocalPlayer.GetItemCount(item_id);
		if (count > 0)
			have = true;
		return have;
	}
	
	/// <summary>
	/// True when an owned maid has the id and a form at least need_form.
	/// </summary>
	public bool			CheckHaveMaid(int maid_id, int need_form)
	{
		bool have = false;
		MaidInfo maidInfo = PlayerInfoManager.ins.LocalPlayer.maidList.Find(x => (x.id==maid_id && x.form >= need_form));
		if (maidInfo != null)
			have = true;
		return have;
	}
	/// <summary>
	/// Checks the collection profile rather than the owned list, and returns false when the maid id
	/// is not in the configuration.
	/// </summary>
	public bool			CheckGotMaidWithForm(int maid_id, int need_form)
	{
		bool have = false;
		MaidConfigure mc = StaticConfigure.ins.maids.Find(x=>x.id==maid_id);
		if (mc != null)
			have =  PlayerInfoManager.ins.LocalPlayer.profile.IsCollected(mc, need_form);
		
		return have;
	}
	
	/// <summary>
	/// A state other than 0 makes the mission runnable at once, and chapter -1 makes it not
	/// runnable. Otherwise the level and up to two items are checked, and a value of 0 means no
	/// requirement. For example, condition_level 10 with player level 9 returns false.
	/// </summary>
	private bool		CanMissionRun()
	{
		if (m_missionInfo.state != 0)
			return (true);
		
		if (m_missionInfo.chapter == -1)
			return (false);
		
		MissionConfigure missionConfigure = StaticConfigure.ins.missions.Find(x => x.id==m_missionInfo.missionId);
		if (missionConfigure.condition_level > 0)
		{
			if (PlayerInfoManager.ins.LocalPlayer.profile.lv < missionConfigure.condition_level)
				return false;
		}
		if (missionConfigure.condition_item1 > 0)  
		{
			if (!CheckHaveItem(missionConfigure.condition_item1))
				return false;
		}
		if (missionConfigure.condition_item2 > 0) 
		{
			if (!CheckHaveItem(missionConfigure.condition_item2))
				return false;
		}
		
		return (true);
	}
	
	/// <summary>
	/// The main mission is checked first; the branch engine is asked only when the main mission
	/// cannot run.
	/// </summary>
	public bool			HaveTaskToRun()
	{
		bool			haveTask = false;
		if (CanMissionRun())
		{
			haveTask = true;
		}
		else if (PlayerInfoManager.ins.BranchEngine.HaveBranchToRun())
		{
			haveTask = true;
		}
		return (haveTask);
	}
}
