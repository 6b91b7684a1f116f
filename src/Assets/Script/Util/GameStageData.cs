/*
 * Holds the game's level and stage table for the map screens: read-only lookups over the static
 * scene configuration rows, plus per-level progress that the server sends back. Init must run
 * first. It builds the parallel arrays levelsID, levelsType and levelsInfo, one slot per level in
 * config order, and asks the server for the unlocked story levels and for the activity level. The
 * responses come back through the private Get*Info handlers, which fill levelsInfo and
 * ActivitylevelsInfo. HasNewStage, RefLevelPoint and the *ByServer helpers read that server data
 * together with the config rows, so their answers depend on the responses having arrived.
 */
using UnityEngine;
using System.Collections;

public class GameStageData : MonoSingleton<GameStageData>
{
    public int GetNewStoryLV;

    /// <summary>
    /// Level IDs in config order, one per level; index i here matches index i in levelsType and
    /// levelsInfo.
    /// </summary>
    public int[] levelsID;
    /// <summary>
    /// Stage type of the level at the same index, taken from that level's first config row; 1 is
    /// treated as story by Init, GetNewLevel and HasNewStage.
    /// </summary>
    public int[] levelsType;
    /// <summary>
    /// One stage ID per stage group of the activity level, rebuilt by InitStageGroup from config or
    /// by ResetStageGroup from the server's stage list.
    /// </summary>
    public int[] g_stageIdGroup;
    /// <summary>
    /// Server progress per level at the same index as levelsID; a slot stays null until a response
    /// for that level arrives.
    /// </summary>
    public RespLevelInfo[] levelsInfo;
    
    /// <summary>
    /// Last activity-level response from the server; null until GetActivityLevelInfo stores one.
    /// </summary>
    public RespLevelInfo ActivitylevelsInfo;
    
	
	/// <summary>
	/// Single pending callback shared by every request, so a newer request replaces the callback of
	/// an older one; the request lambdas restore their own action before handling a response.
	/// </summary>
	private System.Action<RespLevelInfo> m_action;
	
	/// <summary>
	/// Handles a single-level response: it stores the result in the levelsInfo slot whose ID
	/// matches, then calls m_action with it.
	/// </summary>
	private void GetLevelInfo(SimpleJson.JsonObject data)
	{
		// When the shared error handler returns true, the response is dropped and no callback
		// runs.
		if(ErrorCodeExtension.StandardErrorHandler(data, null))return;
		
		RespLevelInfo ret = data.ToString().FromJSonString<RespLevelInfo>();
		
		if(ret!=null)
		{
			// A response whose levelId is not in levelsID is neither stored nor reported to
			// m_action.
			for(int i=0;i<levelsID.Length;i++)
			{
				if(levelsID[i] == ret.levelId)
				{
					levelsInfo[i] = ret;
					
					if(m_action!=null) m_action(levelsInfo[i]);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Handles the activity-level response: it replaces ActivitylevelsInfo wholesale and reports it
	/// to m_action; a null parse leaves the field null and calls nothing.
	/// </summary>
	private void GetActivityLevelInfo(SimpleJson.JsonObject data)
	{
		if(ErrorCodeExtension.StandardErrorHandler(data, null))return;
		
		ActivitylevelsInfo = data.ToString().FromJSonString<RespLevelInfo>();
		
		if(ActivitylevelsInfo != null)
		{
			if(m_action!=null) m_action(ActivitylevelsInfo);
		}
	}
	
	/// <summary>
	/// Fetches one level's server info and hands it to action, from cache unless Force is set. In
	/// local connection state it does nothing at all and action is never called. When Activity is
	/// true, LevelID is ignored and the activity level is used instead.
	/// </summary>
	public void RequestSingleLeveInfo(bool Activity, bool Force, int LevelID, System.Action<RespLevelInfo> action = null)
    {
		if(MonoSingleton<WWWConnect>.ins.State!=E_ConnectionState.Local)
		{
			// Stored before any branch, so even a cache hit leaves this action as the shared
			// pending callback.
			m_action = action;
			
			if(Activity)
			{
				if(!Force)
				{
					if(ActivitylevelsInfo != null)
					{
						// A cache hit calls back at once, inside this call, and sends no request.
						if(m_action!=null) m_action(ActivitylevelsInfo);
						return; 
					}
				}
				
				SimpleJson.JsonObject json = new SimpleJson.JsonObject ();
				
				json.Add ("type", 0);
				// The lambda sets m_action back to this call's action, because another request may
				// have replaced it before the response arrives.
				MonoSingleton<WWWConnect>.ins.Request ("area.mapHandler.getActivityLevels", json, E_SignalType.OnLevelInfo, (SimpleJson.JsonObject data) => { m_action = action; GetActivityLevelInfo(data); });
			}
			else
			{
				if(!Force)
				{
					// The cache lookup searches by ID. If the ID is not found, or its slot is
					// still null, the code falls through to a network request.
					for(int i=0;i<levelsID.Length;i++)
					{
					   if( levelsID[i] == LevelID)
					   {
					   		if(levelsInfo[i] != null)
					   		{
								if(m_action!=null) m_action(levelsInfo[i]);
								return; 
					   		}
						
					   		// The ID was found but nothing is cached yet, so the loop stops here
					   		// and a request is sent below.
					   		break;
					   }
					}
				}
				
				SimpleJson.JsonObject json = new SimpleJson.JsonObject ();
				
				json.Add ("levelId", LevelID);
				MonoSingleton<WWWConnect>.ins.Request ("area.mapHandler.getLevelInfo", json, E_SignalType.OnLevelInfo, (SimpleJson.JsonObject data) => { m_action = action; GetLevelInfo(data); });
			}
		}
	}
	
	/// <summary>
	/// Handles the batch response. Each returned level is copied into every levelsID slot with the
	/// same ID, and no callback is called, so callers only see the data later through levelsInfo.
	/// </summary>
	private void GetLevelArrayInfo(SimpleJson.JsonObject data)
	{
		if(ErrorCodeExtension.StandardErrorHandler(data, null))return;
		
		RespLevelInfoArray ret = data.ToString().FromJSonString<RespLevelInfoArray>();
		
		if(ret!=null && ret.levels!=null)
		{
			for(int i=0;i<ret.levels.Length;i++)
			{
				for(int j=0;j<levelsID.Length;j++)
				{
				  if(levelsID[j] == ret.levels[i].levelId)
				  {
					levelsInfo[j] = ret.levels[i];
				  }
				  
				}
			}
		}
	}
	
	/// <summary>
	/// Sends one batch request carrying all the given level IDs; in local state it sends nothing
	/// and levelsInfo stays empty.
	/// </summary>
	private void RequestLevelArrayInfo(int[] LevelSID)
    {
		if(MonoSingleton<WWWConnect>.ins.State!=E_ConnectionState.Local)
		{
		
			SimpleJson.JsonObject json = new SimpleJson.JsonObject ();

		    json.Add ("levelId", LevelSID);

			MonoSingleton<WWWConnect>.ins.Request ("area.mapHandler.getAllLevelInfo", json, E_SignalType.OnAllLevelInfo, GetLevelArrayInfo);
		}
	}
	
	/// <summary>
	/// Runs its body only once: the null check on levelsInfo keeps later calls from rebuilding the
	/// arrays or sending requests again.
	/// </summary>
	public void Init()
	{
		if(levelsInfo == null)
		{
			System.Collections.ArrayList IDList = new System.Collections.ArrayList();
			
			// All three arrays are sized from GetLevelCount(0), which counts runs of equal LevelID
			// in the config. With config rows for levels 10,10,20,30 the arrays get 3 slots: 10,
			// 20, 30.
			levelsInfo = new RespLevelInfo[GetLevelCount(0)];
			
			// store level ID
			levelsID = new int[GetLevelCount(0)];
			levelsType = new int[GetLevelCount(0)];
			
			for(int i=0;i<levelsID.Length;i++)
			{
				levelsID[i] = GetLevelIdFromIndex(i);
				
				levelsType[i] = GetStageTypeFromLevelID(levelsID[i]);
				
				if(levelsType[i] == 1 ) // is story
				{
					// A story level is requested only once the player's level reaches its
					// requireLv. A level needing 5 is fetched at player level 5 or higher; at 4
					// its slot stays null.
					int ReqLv = GetLevelReqLv(levelsID[i]);
					
					// If already req lv
					if(ReqLv <= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
					{
						IDList.Add(levelsID[i]);
					}
					
				}
				
				
			}
			// ArrayList holds boxed ints, so ToArray(typeof(int)) is needed to get an int[] for
			// the request; an empty list sends nothing.
			if(IDList.Count > 0) RequestLevelArrayInfo((int[])IDList.ToArray(typeof(int)));
		
			
			// The activity request goes out even when no story level was unlocked, but only
			// outside local state.
			if(MonoSingleton<WWWConnect>.ins.State!=E_ConnectionState.Local)
			{
				SimpleJson.JsonObject json = new SimpleJson.JsonObject ();
				
				json.Add ("type", 0);
				MonoSingleton<WWWConnect>.ins.Request ("area.mapHandler.getActivityLevels", json, E_SignalType.OnLevelInfo, GetActivityLevelInfo);
			}
		}
	}
	
	/// <summary>
	/// Builds g_stageIdGroup from the config rows of the activity level. It returns early, leaving
	/// the array unchanged, when no activity response has arrived yet.
	/// </summary>
	public void InitStageGroup()
	{
		if(ActivitylevelsInfo == null)
		{
			UnityEngine.Debug.Log("ActivityLevelInfo....ERROR!!!");
			return;
		}
		
		int lID = ActivitylevelsInfo.levelId;
		int p_stageId = -1;
		int p_stageGroup = -1;
		
		System.Collections.ArrayList stageIdList = new System.Collections.ArrayList();
		
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].LevelID == lID)
			{
				// A row is added only when both its StageId and its StageGroup differ from the
				// last added row. Rows (100,g1),(100,g1),(101,g2) give [100,101], but a row
				// (102,g1) right after (101,g2) would still be added, because the code only
				// compares against the previous pick.
				if(StaticConfigure.ins.sceneConfig[i].StageId != p_stageId &&
					StaticConfigure.ins.sceneConfig[i].StageGroup != p_stageGroup)
				{
					p_stageId = StaticConfigure.ins.sceneConfig[i].StageId;
					p_stageGroup = StaticConfigure.ins.sceneConfig[i].StageGroup;
					
					stageIdList.Add(p_stageId);
				}
			}
		}
		
		g_stageIdGroup = (int[])stageIdList.ToArray(typeof(int));
	}
	
	/// <summary>
	/// Builds g_stageIdGroup from the server's stage list instead of config. It keeps the first
	/// stage seen for each group. Server stages 200,201,300 with groups 1,1,2 give [200,300].
	/// </summary>
	public void ResetStageGroup()
	{
		if(ActivitylevelsInfo == null)
		{
			UnityEngine.Debug.Log("ActivityLevelInfo....ERROR!!!");
			return;
		}
		
		System.Collections.Generic.List<int> p_stageGroup = new System.Collections.Generic.List<int>();
		System.Collections.ArrayList stageIdList = new System.Collections.ArrayList();
		
		for(int i=0;i<ActivitylevelsInfo.stages.Length;i++)
		{
			if(!p_stageGroup.Contains(GetStageGroup(ActivitylevelsInfo.stages[i].configid)))
			{
				p_stageGroup.Add(GetStageGroup(ActivitylevelsInfo.stages[i].configid));
				stageIdList.Add(ActivitylevelsInfo.stages[i].configid);
			}
		}
		
		g_stageIdGroup = (int[])stageIdList.ToArray(typeof(int));
	}
	
	/// <summary>
	/// Forces a refresh for every story level whose requireLv equals the player's level exactly, so
	/// only levels unlocked at the current level are refetched. It walks levelsID, so Init must
	/// have run first.
	/// </summary>
	public void GetNewLevel()
	{
		for(int i=0;i<levelsID.Length;i++)
		{
			int lID = GetLevelIdFromIndex(i);
			int t   = GetStageTypeFromLevelID(lID);
			int lv  = 0;
			
			if(t == 1) // is story
			{
				lv = GetLevelReqLv(lID);
				if(lv == Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv) // is new level
				{
					// Force is true, so the cache is skipped. The callback is null, so m_action is
					// cleared and the results are only stored in levelsInfo.
					RequestSingleLeveInfo(false, true, lID, null);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Returns true as soon as any unlocked story level has a server stage that is not yet
	/// first-completed and whose own requireLv the player meets. Levels without server data are
	/// skipped rather than counted.
	/// </summary>
	public bool HasNewStage()
	{
		for(int i = 0 ; i < levelsID.Length ; i++)
		{
			if((levelsType[i] != 1) || (levelsInfo[i] == null) || (levelsInfo[i].stages == null))
				continue;
			
			int lv = GetLevelReqLv(levelsID[i]);
			if(lv > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
				continue;
			
			// Server stage z is paired with the z-th distinct StageId of that level in config, so
			// both lists must be in the same order for the requireLv check to use the right row.
			for(int z = 0 ; z < levelsInfo[i].stages.Length ; z++)
			{
				if((null == levelsInfo[i].stages[z]) || levelsInfo[i].stages[z].firstCompeleted != 0)
					continue;
				
				lv = GetrequireLv(levelsID[i], GetStageId(levelsID[i], z));
				if(lv <= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
					return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Sets NewMark active when the level at LevelIndex has an open, unfinished stage, using the
	/// same tests as HasNewStage. It never deactivates the mark, so the caller must reset it first.
	/// LevelIndex indexes the parallel arrays built by Init.
	/// </summary>
	public void RefLevelPoint(int LevelIndex, GameObject NewMark)
	{
		
		if(levelsInfo[LevelIndex] == null)
		{ 
			return;
		}
		
		if(levelsInfo[LevelIndex].stages == null)
		{
			return;
		}
		int reglv = GetLevelReqLv(levelsID[LevelIndex]);
		
		if(reglv > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
		{
			return;
		}
		
		for(int j=0;j< levelsInfo[LevelIndex].stages.Length;j++)
		{
			if(levelsInfo[LevelIndex].stages[j] == null) 
			{
				continue;
			}
										
			// A firstCompeleted value of 0 marks a stage not yet cleared. Any other value is
			// skipped.
			if(levelsInfo[LevelIndex].stages[j].firstCompeleted == 0 )
			{
				reglv = GetrequireLv(levelsID[LevelIndex], GetStageId(levelsID[LevelIndex], j));
				
				if(reglv <= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
				{
					NewMark.SetActive(true);
					
					return;
				}
			}
			
			
		}
		
		
		
	}
	
													
	/// <summary>
	/// Counts levels in config by counting changes of LevelID between matching rows, so rows of one
	/// level must be contiguous. Type 0 counts all levels; 1 counts levels of StageType 1, 4, 5 or
	/// 6; 2, 3 and 4 count exactly that type; any other Type returns 0.
	/// </summary>
	public int GetLevelCount(int Type)
	{
		int s = 0;
		
		int lID = -1;
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].LevelID != lID)
			{
				switch(Type)
				{
				case 0: // All
					s++;
					  // lID moves only on a counted row, so rows of other types do not break the
					  // run. With levels 10(type 2),20(type 1),20(type 1), Type 1 gives 1.
					  lID = StaticConfigure.ins.sceneConfig[i].LevelID;
				  break;
				case 1: // story
				  if(StaticConfigure.ins.sceneConfig[i].StageType == 1 ||
					StaticConfigure.ins.sceneConfig[i].StageType == 4 ||
						StaticConfigure.ins.sceneConfig[i].StageType == 5 ||
						StaticConfigure.ins.sceneConfig[i].StageType == 6)
				  {
						s++;
						lID = StaticConfigure.ins.sceneConfig[i].LevelID;
				  }
				  break;
				  case 2: // event
						if(StaticConfigure.ins.sceneConfig[i].StageType == 2)
						{
							s++;
							lID = StaticConfigure.ins.sceneConfig[i].LevelID;
						}
				  break;
				  
				  case 3: // world
						if(StaticConfigure.ins.sceneConfig[i].StageType == 3)
						{
							s++;
							lID = StaticConfigure.ins.sceneConfig[i].LevelID;
						}
				  break;
				  case 4: // activity
					if(StaticConfigure.ins.sceneConfig[i].StageType == 4)
					{
						s++;
						lID = StaticConfigure.ins.sceneConfig[i].LevelID;
					}
				  break;
				}
			}
		}
		return s;
	}
    
	/// <summary>
	/// Counts the distinct StageGroup values among a level's rows. Groups 1,1,2,3 give 3, and a
	/// level with no rows gives 0.
	/// </summary>
	public int GetLevelGroupCount(int levelId_)
	{
		System.Collections.Generic.List<int> groupList = new System.Collections.Generic.List<int>();
		
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(	(StaticConfigure.ins.sceneConfig[i].LevelID == levelId_) &&
				!groupList.Contains(StaticConfigure.ins.sceneConfig[i].StageGroup))
			{
				groupList.Add(StaticConfigure.ins.sceneConfig[i].StageGroup);
			}
		}
		
		return groupList.Count;
	}
	
	/// <summary>
	/// Finds the group of the first row with this StageId, or -1 when the ID is absent. Several
	/// *ByServer methods compare groups through this value.
	/// </summary>
	public int GetStageGroup(int stageId_)
	{
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].StageId == stageId_)
			{
				return StaticConfigure.ins.sceneConfig[i].StageGroup;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Gives the ActivityDifficulty of the first row with this StageId; 0 means not found or no
	/// difficulty, and callers treat 0 as no activity difficulty.
	/// </summary>
	public int GetStageDiffLv(int stageId_)
	{
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].StageId == stageId_)
			{
				return StaticConfigure.ins.sceneConfig[i].ActivityDifficulty;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Gives the NextDifficulty of the first row with this StageId, or 0 if the ID is absent.
	/// </summary>
	public int GetNextDiffLvId(int stageId_)
	{
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].StageId == stageId_)
			{
				return StaticConfigure.ins.sceneConfig[i].NextDifficulty;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Counts the difficulty chain that starts at stageId_ by following NextDifficulty. It scans
	/// the table in one forward pass, so each next stage must sit on a later row. Rows 100(d1→101),
	/// 101(d2→102), 102(d3→0) give 3; if 101's row came before 100's, the answer would be 1.
	/// </summary>
	public int GetStageGroupCount(int levelId_, int stageId_)
	{
		int searchId = stageId_;
		int retValue = 0;
		
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(	(StaticConfigure.ins.sceneConfig[i].StageId == searchId) &&
				(StaticConfigure.ins.sceneConfig[i].ActivityDifficulty != 0))
			{
				retValue += 1;
				searchId = StaticConfigure.ins.sceneConfig[i].NextDifficulty;
			}
		}
		
		return retValue;
	}
	
	/// <summary>
	/// Lists the difficulty values of the server's activity stages that share stageId_'s group, in
	/// server order. Without activity data it logs and returns an empty array.
	/// </summary>
	public int [] GetStageGroupArrByServer(int levelId_, int stageId_)
	{
		int searchId = stageId_;
		
		int p_group = GetStageGroup(stageId_);
		System.Collections.ArrayList retV = new System.Collections.ArrayList();
		
		if(ActivitylevelsInfo == null)
		{
			UnityEngine.Debug.Log("GetStageGroupCountByServer.....ERROR!!!");
			int [] r = (int[])retV.ToArray(typeof(int));
			return r;
		}
		
		for(int i=0;i<ActivitylevelsInfo.stages.Length;i++)
		{
			if(	(GetStageGroup(ActivitylevelsInfo.stages[i].configid) == p_group)&&
				(GetStageDiffLv(ActivitylevelsInfo.stages[i].configid) != 0))
			{
				retV.Add(GetStageDiffLv(ActivitylevelsInfo.stages[i].configid));
			}
		}
		
		int [] r2 = (int[])retV.ToArray(typeof(int));
		
		return r2;
	}
	
	/// <summary>
	/// Returns the activity level's ID when stageId_ is among its server stages, otherwise -1,
	/// including when no activity data has arrived.
	/// </summary>
	public int GetLevelIdByServer(int stageId_)
	{
		if(ActivitylevelsInfo != null)
		{
		   for(int i=0;i<ActivitylevelsInfo.stages.Length;i++)
		   {
			   if(ActivitylevelsInfo.stages[i].configid == stageId_)
			   {
				   return ActivitylevelsInfo.levelId;
			   }
		   }
		}
		
		return -1;
	}
	
	/// <summary>
	/// Lists the configids of the server stages in stageId_'s group, in server order. If stageId_
	/// is not in config its group is -1, which matches only server stages that are also missing
	/// from config.
	/// </summary>
	public int [] GetStageIdArrByServer(int stageId_)
	{
		int searchId = stageId_;
		
		int p_group = GetStageGroup(stageId_);
		System.Collections.ArrayList retV = new System.Collections.ArrayList();
		
		if(ActivitylevelsInfo == null)
		{
			UnityEngine.Debug.Log("GetStageGroupCountByServer.....ERROR!!!");
			int [] r = (int[])retV.ToArray(typeof(int));
			return r;
		}
		
		for(int i=0;i<ActivitylevelsInfo.stages.Length;i++)
		{
			if(	(GetStageGroup(ActivitylevelsInfo.stages[i].configid) == p_group))
			{
				retV.Add(ActivitylevelsInfo.stages[i].configid);
			}
		}
		
	
		
		int [] r2 = (int[])retV.ToArray(typeof(int));
		
		
		
		return r2;
	}
	
	/// <summary>
	/// Returns the first server stage with the given group and difficulty, or -1. Like the three
	/// methods below, it reads ActivitylevelsInfo.stages without a null check, so it needs the
	/// activity response to have arrived.
	/// </summary>
	public int GetStageIdByServerDiff(int stageGroup_, int diff_)
	{
		for(int i=0;i<ActivitylevelsInfo.stages.Length;i++)
		{
			if(	(GetStageGroup(ActivitylevelsInfo.stages[i].configid) == stageGroup_)&&
				(GetStageDiffLv(ActivitylevelsInfo.stages[i].configid) == diff_))
			{
				return  ActivitylevelsInfo.stages[i].configid;
			}
		}
		
		return -1;
	}
	
	
	/// <summary>
	/// Finds the difficulty-1 stage in stageId_'s group among the server stages, or -1 if there is
	/// none.
	/// </summary>
	public int GetGeneralIdByServer(int stageId_)
	{
		int p_group = GetStageGroup(stageId_);
		
		for(int i=0;i<ActivitylevelsInfo.stages.Length;i++)
		{
			if(	(GetStageGroup(ActivitylevelsInfo.stages[i].configid) == p_group)&&
				(GetStageDiffLv(ActivitylevelsInfo.stages[i].configid) == 1))
			{
				return ActivitylevelsInfo.stages[i].configid;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Same search as GetGeneralIdByServer with difficulty 2.
	/// </summary>
	public int GetEliteIdByServer(int stageId_)
	{
		int p_group = GetStageGroup(stageId_);
		
		for(int i=0;i<ActivitylevelsInfo.stages.Length;i++)
		{
			if(	(GetStageGroup(ActivitylevelsInfo.stages[i].configid) == p_group)&&
				(GetStageDiffLv(ActivitylevelsInfo.stages[i].configid) == 2))
			{
				return ActivitylevelsInfo.stages[i].configid;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Same search as GetGeneralIdByServer with difficulty 3.
	/// </summary>
	public int GetHellIdByServer(int stageId_)
	{
		int p_group = GetStageGroup(stageId_);
		
		for(int i=0;i<ActivitylevelsInfo.stages.Length;i++)
		{
			if(	(GetStageGroup(ActivitylevelsInfo.stages[i].configid) == p_group)&&
				(GetStageDiffLv(ActivitylevelsInfo.stages[i].configid) == 3))
			{
				return ActivitylevelsInfo.stages[i].configid;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Gives the StageType of the Index-th level, counted by runs of LevelID in config order. An
	/// index that is out of range falls back to row 0's type instead of failing.
	/// </summary>
	public int GetStageType(int Index)
	{
		int s = -1;
		int lID = -1;
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].LevelID != lID)
			{
			   lID = StaticConfigure.ins.sceneConfig[i].LevelID;
			   	s++;
				if(s == Index)
				{
			  		return StaticConfigure.ins.sceneConfig[i].StageType;
				}
			}
		}
		return StaticConfigure.ins.sceneConfig[0].StageType;
	}
	
    /// <summary>
    /// Maps an index to the Index-th distinct LevelID, counted by runs. With rows 10,10,20,30:
    /// index 1 gives 20, and index 5 falls back to row 0's 10. Init and GetNewLevel rely on this
    /// order to fill levelsID.
    /// </summary>
    public int GetLevelIdFromIndex(int Index)
    { 
		int s = -1;
		int lID = -1;
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].LevelID != lID)
			{
			   lID = StaticConfigure.ins.sceneConfig[i].LevelID;
			   	s++;
				if(s == Index)
				{
			  		return StaticConfigure.ins.sceneConfig[i].LevelID;
				}
			}
		}
		return StaticConfigure.ins.sceneConfig[0].LevelID;
	}
	
    /// <summary>
    /// Gives the Index-th distinct StageId among the rows of OLevelID, counted by runs. A missing
    /// level or an out-of-range index returns row 0's StageId, which may belong to another level.
    /// </summary>
    public int GetStageId(int OLevelID , int Index)
    { 
		int s = -1;
		int sID = -1;
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if( 
				StaticConfigure.ins.sceneConfig[i].LevelID == OLevelID &&
				StaticConfigure.ins.sceneConfig[i].StageId != sID)
			{
			   	sID = StaticConfigure.ins.sceneConfig[i].StageId;
			   	s++;
				if(s == Index)
				{
			  		return StaticConfigure.ins.sceneConfig[i].StageId;
				}
			}
		}
		return StaticConfigure.ins.sceneConfig[0].StageId;
	}
	
	/// <summary>
	/// Finds the level of the first row with this StageId, or -1.
	/// </summary>
	public int GetLevelIdByStageId(int stageId_)
	{
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].StageId == stageId_)
			{
				return StaticConfigure.ins.sceneConfig[i].LevelID;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Maps a difficulty variant to its difficulty-1 stage by stepping back one or two rows, so the
	/// general, elite and hell rows of a group must be adjacent and in that order. Rows
	/// 200(d1),201(d2),202(d3): stage 202 reads row i-2 and returns 200.
	/// </summary>
	public int GetGeneralStageId(int stageId_)
	{
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].StageId == stageId_)
			{
				// A row whose difficulty is not 1, 2 or 3 does not return; the scan goes on to
				// later rows with the same StageId and may end at -1.
				if(StaticConfigure.ins.sceneConfig[i].ActivityDifficulty == 1) // general
				{
					return StaticConfigure.ins.sceneConfig[i].StageId;
				}
				
				if(StaticConfigure.ins.sceneConfig[i].ActivityDifficulty == 2) // general
				{
					return StaticConfigure.ins.sceneConfig[i-1].StageId;
				}
				
				if(StaticConfigure.ins.sceneConfig[i].ActivityDifficulty == 3) // general
				{
					return StaticConfigure.ins.sceneConfig[i-2].StageId;
				}
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Maps the stage's difficulty 1, 2 or 3 to the same button index. An unknown stage or any
	/// other difficulty gives 1.
	/// </summary>
	public int GetActivityBtnIndex(int stageId_)
	{
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].StageId == stageId_)
			{
				if(StaticConfigure.ins.sceneConfig[i].ActivityDifficulty == 1) //general
				{
					return 1;
				}
				
				if(StaticConfigure.ins.sceneConfig[i].ActivityDifficulty == 2) //elite
				{
					return 2;
				}
				
				if(StaticConfigure.ins.sceneConfig[i].ActivityDifficulty == 3) //hell
				{
					return 3;
				}
			}
		}
		
		return 1;
	}
	
    /// <summary>
    /// Looks up the localized name of the level's first row. An unknown level gets the name of row
    /// 0, not an empty string.
    /// </summary>
    public string GetLevelName(int LevelID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID)
		  {
			 return Localization.instance.Get(StaticConfigure.ins.sceneConfig[i].LevelName);
		  }
		}
		return Localization.instance.Get(StaticConfigure.ins.sceneConfig[0].LevelName);
	}
    
    /// <summary>
    /// The same first-match lookup with a row 0 fallback is used by the per-level getters below.
    /// Init uses this one to fill levelsType.
    /// </summary>
    public int GetStageTypeFromLevelID(int LevelID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].StageType;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].StageType;
	}
	
	 public int GetLevelX(int LevelID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].LevelX;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].LevelX;
	}
	  
	 public int GetLevelY(int LevelID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].LevelY;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].LevelY;
	}
	
	public string GetItemIcon(int LevelID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].ItemIcon;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].ItemIcon;
	}
    
    /// <summary>
    /// Uses the requireLv of the level's first row as the level's unlock level. Init, GetNewLevel,
    /// HasNewStage and RefLevelPoint compare it with the player's level.
    /// </summary>
    public int GetLevelReqLv(int LevelID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].requireLv;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].requireLv;
	}
    
	/// <summary>
	/// Counts config rows of the level rather than distinct StageIds, so a stage spread over
	/// several rows counts once per row.
	/// </summary>
	public int GetStageCount(int LevelID)
    {
		int s = 0;
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID)
		  {
			 s++;
		  }
		}
		return s;
	}
	
	/// <summary>
	/// Per-stage getters match on both LevelID and StageId and mostly fall back to row 0.
	/// GetStageStageKind, GetStageEnterTimes, GetStageIsAssist, GetStageIsRelive and the three
	/// string getters at the end use fixed defaults instead.
	/// </summary>
	public string GetStageName(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return Localization.instance.Get(StaticConfigure.ins.sceneConfig[i].StageName);
		  }
		}
		return Localization.instance.Get(StaticConfigure.ins.sceneConfig[0].StageName);
	}
    
    /// <summary>
    /// Returns StageKind1 of the level's first row, with a value of 7 reported as 0; the row 0
    /// fallback applies the same mapping.
    /// </summary>
    public int GetLevelKind(int LevelID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID )
		  {
			 if(StaticConfigure.ins.sceneConfig[i].StageKind1 == 7)
			 {
				 return 0 ;
			 }
		
			 return StaticConfigure.ins.sceneConfig[i].StageKind1;
		  }
		}
		
		if(StaticConfigure.ins.sceneConfig[0].StageKind1 == 7)
		{
			return 0;
		}
		
		return StaticConfigure.ins.sceneConfig[0].StageKind1;
	}
	
	/// <summary>
	/// Same StageKind1 rule as GetLevelKind, with the row chosen by both level and stage.
	/// </summary>
	public int GetStageKind(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			  if(StaticConfigure.ins.sceneConfig[i].StageKind1 == 7)
			  {
			     return 0 ;
			  }
			  return StaticConfigure.ins.sceneConfig[i].StageKind1;
		  }
		}
		if(StaticConfigure.ins.sceneConfig[0].StageKind1 == 7)
		{
			return 0;
		}
		return StaticConfigure.ins.sceneConfig[0].StageKind1;
	}
	
	public int GetStageTimeLimit(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].TimeLimit;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].TimeLimit;
	}
	
	/// <summary>
	/// Returns the row's StageKind field rather than StageKind1, with a default of 1 when nothing
	/// matches.
	/// </summary>
	public int GetStageStageKind(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].StageKind;
		  }
		}
		return 1;
	}
    
	/// <summary>
	/// An unmatched stage gives 0 enter times rather than row 0's value.
	/// </summary>
	public int GetStageEnterTimes(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].EnterTimes;
		  }
		}
		return 0;
	}
	
	/// <summary>
	/// Writes each non-negative item ID into its own fixed slot, 0 to 4, and returns how many were
	/// written. Negative IDs leave their slot untouched, so the filled slots need not be
	/// contiguous: item1 = -1 and item2 = 5 give slot 1 = 5, a result of 1, and slot 0 unchanged.
	/// The array needs at least 5 entries.
	/// </summary>
	public int GetStageItem(int LevelID, int StageID, int[] ItemListObjectID)
    { 
		int s = 0;
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
		    
			  if( StaticConfigure.ins.sceneConfig[i].LevelItem1ID >= 0)
			  {
			  	ItemListObjectID[0] = StaticConfigure.ins.sceneConfig[i].LevelItem1ID;
				  s++;
			  }
			
			  if( StaticConfigure.ins.sceneConfig[i].LevelItem2ID >= 0)
			  {
			    ItemListObjectID[1] = StaticConfigure.ins.sceneConfig[i].LevelItem2ID;
				s++;
			  }
			
			  if( StaticConfigure.ins.sceneConfig[i].LevelItem3ID >= 0)
			  {
			    ItemListObjectID[2] = StaticConfigure.ins.sceneConfig[i].LevelItem3ID;
				s++;
			  }
			  
			  if( StaticConfigure.ins.sceneConfig[i].LevelItem4ID >= 0)
			  {
			    ItemListObjectID[3] = StaticConfigure.ins.sceneConfig[i].LevelItem4ID;
				s++;
			  }
			  
			  if( StaticConfigure.ins.sceneConfig[i].LevelItem5ID >= 0)
			  {
			    ItemListObjectID[4] = StaticConfigure.ins.sceneConfig[i].LevelItem5ID;
				s++;
			  }
			  
		     return s;
		  }
		}
		return s;
	}
     
	 /// <summary>
	 /// Packs rare drops into consecutive slots from 0, and only when both the type and the ID are
	 /// non-negative. With drop 1 missing and drop 2 valid, drop 2 goes to slot 0 and the method
	 /// returns 1. Both arrays need room for up to 8 entries.
	 /// </summary>
	 public int GetStageSecItem(int LevelID, int StageID, int[] SecItemListObjectID, int[] SecItemListObjectType)
    { 
		int s = 0;
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
		    
			  if( StaticConfigure.ins.sceneConfig[i].RareDropType1 >= 0 &&
				 StaticConfigure.ins.sceneConfig[i].RareDrop1ID >= 0)
			  {
			  	SecItemListObjectID[s] = StaticConfigure.ins.sceneConfig[i].RareDrop1ID;
				SecItemListObjectType[s] = StaticConfigure.ins.sceneConfig[i].RareDropType1;
				  s++;
			  }
			
			  if( StaticConfigure.ins.sceneConfig[i].RareDropType2 >= 0 &&
				 StaticConfigure.ins.sceneConfig[i].RareDrop2ID >= 0)
			  {
			    SecItemListObjectID[s] = StaticConfigure.ins.sceneConfig[i].RareDrop2ID;
				SecItemListObjectType[s] = StaticConfigure.ins.sceneConfig[i].RareDropType2;
				s++;
			  }
			
			  if( StaticConfigure.ins.sceneConfig[i].RareDropType3 >= 0 &&
				 StaticConfigure.ins.sceneConfig[i].RareDrop3ID >= 0)
			  {
			    SecItemListObjectID[s] = StaticConfigure.ins.sceneConfig[i].RareDrop3ID;
				SecItemListObjectType[s] = StaticConfigure.ins.sceneConfig[i].RareDropType3;
				s++;
			  }
			  
			  if( StaticConfigure.ins.sceneConfig[i].RareDropType4 >= 0 &&
				 StaticConfigure.ins.sceneConfig[i].RareDrop4ID >= 0)
			  {
			    SecItemListObjectID[s] = StaticConfigure.ins.sceneConfig[i].RareDrop4ID;
				SecItemListObjectType[s] = StaticConfigure.ins.sceneConfig[i].RareDropType4;
				s++;
			  }
			  
			  if( StaticConfigure.ins.sceneConfig[i].RareDropType5 >= 0 &&
			  	StaticConfigure.ins.sceneConfig[i].RareDrop5ID >= 0)
			  {
			    SecItemListObjectID[s] = StaticConfigure.ins.sceneConfig[i].RareDrop5ID;
				SecItemListObjectType[s] = StaticConfigure.ins.sceneConfig[i].RareDropType5;
				s++;
			  }
			  
			  if( StaticConfigure.ins.sceneConfig[i].RareDropType6 >= 0 &&
			  	StaticConfigure.ins.sceneConfig[i].RareDrop6ID >= 0)
			  {
			    SecItemListObjectID[s] = StaticConfigure.ins.sceneConfig[i].RareDrop6ID;
				SecItemListObjectType[s] = StaticConfigure.ins.sceneConfig[i].RareDropType6;
				s++;
			  }
			  
			  if( StaticConfigure.ins.sceneConfig[i].RareDropType7 >= 0 &&
			  	StaticConfigure.ins.sceneConfig[i].RareDrop7ID >= 0)
			  {
			    SecItemListObjectID[s] = StaticConfigure.ins.sceneConfig[i].RareDrop7ID;
				SecItemListObjectType[s] = StaticConfigure.ins.sceneConfig[i].RareDropType7;
				s++;
			  }
			  
			  if( StaticConfigure.ins.sceneConfig[i].RareDropType8 >= 0 &&
			  	StaticConfigure.ins.sceneConfig[i].RareDrop8ID >= 0)
			  {
			    SecItemListObjectID[s] = StaticConfigure.ins.sceneConfig[i].RareDrop8ID;
				SecItemListObjectType[s] = StaticConfigure.ins.sceneConfig[i].RareDropType8;
				s++;
			  }
			  
		     return s;
		  }
		}
		return s;
	}
	
	 /// <summary>
	 /// Fills fixed slots 0 to 3 of three parallel arrays with the ID, type and amount of each
	 /// reward whose ID is non-negative, and returns the count. Like GetStageItem, a skipped reward
	 /// leaves a gap.
	 /// </summary>
	 public int GetStageBonusItem(int LevelID, int StageID, int[] BonusListObjectID, int[] BonusListObjectType, int[] BonusListObjectCount)
    { 
		int s = 0;
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
		    	if( StaticConfigure.ins.sceneConfig[i].LevelRewardsItem1 >= 0)
			    {
			  		BonusListObjectID[0] = StaticConfigure.ins.sceneConfig[i].LevelRewardsItem1;
				  	BonusListObjectType[0] = StaticConfigure.ins.sceneConfig[i].LevelRewardType1;
				  	BonusListObjectCount[0] = StaticConfigure.ins.sceneConfig[i].LevelRewardAmount1;
				  s++;
			    }
			
			    if( StaticConfigure.ins.sceneConfig[i].LevelRewardsItem2 >= 0)
			    {
			    	BonusListObjectID[1] = StaticConfigure.ins.sceneConfig[i].LevelRewardsItem2;
				  	BonusListObjectType[1] = StaticConfigure.ins.sceneConfig[i].LevelRewardType2;
				  	BonusListObjectCount[1] = StaticConfigure.ins.sceneConfig[i].LevelRewardAmount2;
					s++;
			  	}
			
			  	if( StaticConfigure.ins.sceneConfig[i].LevelRewardsItem3 >= 0)
			  	{
			    	BonusListObjectID[2] = StaticConfigure.ins.sceneConfig[i].LevelRewardsItem3;
				  	BonusListObjectType[2] = StaticConfigure.ins.sceneConfig[i].LevelRewardType3;
				  	BonusListObjectCount[2] = StaticConfigure.ins.sceneConfig[i].LevelRewardAmount3;
					s++;
			  	}
			  
			  	if( StaticConfigure.ins.sceneConfig[i].LevelRewardsItem4 >= 0)
			 	{
			    	BonusListObjectID[3] = StaticConfigure.ins.sceneConfig[i].LevelRewardsItem4;
				  	BonusListObjectType[3] = StaticConfigure.ins.sceneConfig[i].LevelRewardType4;
				  	BonusListObjectCount[3] = StaticConfigure.ins.sceneConfig[i].LevelRewardAmount4;
					s++;
			  	}
		     	return s;
		  }
		}
		return s;
	}
	
	 public int GetCanSweep(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].Sweep;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].Sweep;
	}
	
	/// <summary>
	/// Gives the stage's own requireLv, which HasNewStage and RefLevelPoint check after the level's
	/// unlock level has passed.
	/// </summary>
	public int GetrequireLv(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].requireLv;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].requireLv;
	}
	
	public int GetrequireAP(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].requireAP;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].requireAP;
	}
	
	/// <summary>
	/// The goal text is a localization key on the row, passed through Localization before it is
	/// returned.
	/// </summary>
	public string GetGoalDescription(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return Localization.instance.Get(StaticConfigure.ins.sceneConfig[i].GoalDescription);
		  }
		}
		return Localization.instance.Get(StaticConfigure.ins.sceneConfig[0].GoalDescription);
	}
	  
	public int GetLevelRewardsCoin(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].LevelRewardsCoin;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].LevelRewardsCoin;
	}
	 
	public int GetLevelRewardsGold(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].LevelRewardsGold;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].LevelRewardsGold;
	}
	
	public int GetLevelRewardsFP(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].LevelRewardsFP;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].LevelRewardsFP;
	}
	
	public int GetLevelRewardsExp(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].LevelRewardsExp;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].LevelRewardsExp;
	}
	 
	public string GetStageFileName(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return StaticConfigure.ins.sceneConfig[i].StageFileName;
		  }
		}
		return StaticConfigure.ins.sceneConfig[0].StageFileName;
	}
	
	/// <summary>
	/// Finds the level name through the stage's row rather than the level's first row, then
	/// localizes it.
	/// </summary>
	public string GetStageLevelName(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
		  if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
			StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  {
			 return Localization.instance.Get(StaticConfigure.ins.sceneConfig[i].LevelName);
		  }
		}
		return Localization.instance.Get(StaticConfigure.ins.sceneConfig[0].LevelName);
	}
	
	//EventTypes
	public int GetStageEventType(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
				StaticConfigure.ins.sceneConfig[i].StageId == StageID)
			{
			 	return StaticConfigure.ins.sceneConfig[i].EventTypes;
		  	}
		}
		return StaticConfigure.ins.sceneConfig[0].EventTypes;
	}
	
	//EventValues
	public int GetStageEventValue(int LevelID, int StageID)
    { 
		for(int i=0;i<StaticConfigure.ins.sceneConfig.Length;i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
				StaticConfigure.ins.sceneConfig[i].StageId == StageID)
		  	{
			 	return StaticConfigure.ins.sceneConfig[i].EventValues;
		  	}
		}
		return StaticConfigure.ins.sceneConfig[0].EventValues;
	}
	
	/// <summary>
	/// Returns the row's IsAssist cast to int, with a default of 1 when the stage is not in config.
	/// </summary>
	public int GetStageIsAssist(int levelId_, int stageId_)
	{
		int len = StaticConfigure.ins.sceneConfig.Length;

		for(int i = 0 ; i < len ; i++)
		{
			if((StaticConfigure.ins.sceneConfig[i].StageId == stageId_) &&
				(StaticConfigure.ins.sceneConfig[i].LevelID == levelId_))
			{
				return (int)StaticConfigure.ins.sceneConfig[i].IsAssist;
			}
		}
		return 1;
	}

	/// <summary>
	/// Returns IsRelive from the row matching both IDs, or 1 when there is none.
	/// </summary>
	public int GetStageIsRelive(int levelId_, int stageId_)
	{
		int len = StaticConfigure.ins.sceneConfig.Length;
		
		for(int i = 0 ; i < len ; i++)
		{
			if((StaticConfigure.ins.sceneConfig[i].StageId == stageId_) &&
				(StaticConfigure.ins.sceneConfig[i].LevelID == levelId_))
			{
				return StaticConfigure.ins.sceneConfig[i].IsRelive;
			}
		}
		return 1;
	}
	
	/// <summary>
	/// Returns the raw ActivityDetails text without localization. When nothing matches it returns a
	/// single space rather than an empty string.
	/// </summary>
	public string GetStageActDetailsTxt(int stageId_)
	{
		int len = StaticConfigure.ins.sceneConfig.Length;
		
		for(int i = 0 ; i < len ; i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].StageId == stageId_)
			{
				return StaticConfigure.ins.sceneConfig[i].ActivityDetails;
			}
		}
		return " ";
	}

	/// <summary>
	/// Returns the raw OpenDate text of the first matching row, or a single space.
	/// </summary>
	public string GetStageOpenTimeTxt(int stageId_)
	{
		int len = StaticConfigure.ins.sceneConfig.Length;
		
		for(int i = 0 ; i < len ; i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].StageId == stageId_)
			{
				return StaticConfigure.ins.sceneConfig[i].OpenDate;
			}
		}
		return " ";
	}
	
	/// <summary>
	/// Returns the ActivityIcon name of the first row with this StageId, or a single space when
	/// none matches.
	/// </summary>
	public string GetStageActIcon(int stageId_)
	{
		int len = StaticConfigure.ins.sceneConfig.Length;
		
		for(int i = 0 ; i < len ; i++)
		{
			if(StaticConfigure.ins.sceneConfig[i].StageId == stageId_)
			{
				return StaticConfigure.ins.sceneConfig[i].ActivityIcon;
			}
		}
		return " ";
	}
	
}
