/*
 * Creates, reuses and tracks the NPC portraits of a plot scene. Init must run first: it stores the
 * parent transform, loads the guide prefab, reads the NPC configs, fills four x slots and creates
 * the pool and display lists. GetNPCFromPool reuses a pooled controller by NPC id or instantiates
 * a guide NPC for config type 0, placing it in a 1-based slot, and AddToDisplayNPC marks it as
 * shown. QuitDisplayNPC, ChangeDisplayNPCState and ChangeTalkingNPCZValue then retire absent NPCs,
 * idle the silent ones and layer the speakers, and ClearPool destroys every pooled object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Assets.Scripts.Model.BLHX;
using Assets.Scripts.Model.BLHX.Static;
using CircleLib.Pooling;
//NPC工厂
public class NPCFactory
{
    /// <summary>
    /// Created lazily by Instance(), so one factory and its lists are shared by every caller.
    /// </summary>
    private static NPCFactory mInstance;
	//剧情控制器Trans
	private Transform mPlotControllerTrans;
	//灰机
	private UnityEngine.Object mGuideNPCController;
	//所有的NPC配置信息
	private NPCInfoConf[] mNPCs;
	/// <summary>
	/// Pool of every created controller, searched by NId for reuse.
	/// </summary>
	private List<NPCController> mAllNPC;
	/// <summary>
	/// Controllers currently shown; AddToDisplayNPC keeps it free of duplicate references.
	/// </summary>
	private List<NPCController> mAllDisplayNPC;
	/// <summary>
	/// Null until ChangeDisplayNPCState first runs, then rebuilt on each call.
	/// </summary>
	private List<NPCController> mTalkingNPCs;
	//站位数组
	private List<int> mNPCPositions = new List<int>(4);
	//初始化
	public NPCFactory()
	{

	}
	public static NPCFactory Instance()
	{
		if (mInstance == null)
		{
			mInstance = new NPCFactory();
		}
		return mInstance;
	}
    public NPCInfoConf[] NPCs
    {
        get { return mNPCs; }
    }
    public List<NPCController> AllDisplayNPC
    {
        get { return mAllDisplayNPC; }
    }
    public List<NPCController> TalkingNPCs
    {
        get { return mTalkingNPCs; }
    }
    public List<int> NPCPositions
    {
        get { return mNPCPositions; }
    }

	//对象池获取灰机NPC
	private GuideNPCController CreatGuideNPC(NPCInfoConf npc_info, float position_x, int toward, int dialogue_frame_toward, int name_flag) 
	{
		// name_flag 1 shows the configured name and any other value shows "???"; IsMaid 1 or 0
		// sets mIsMaid, and other values leave its default.
		GuideNPC guide = new GuideNPC();
		guide.nId = npc_info.NPCId;
		guide.Photo = npc_info.PhotoName;
        if (name_flag == 1)
        {
            guide.Name = npc_info.Name;
        }
        else 
        {
            guide.Name = "???";
        }
        guide.toward = toward;
        guide.mDialogueFrameToward = dialogue_frame_toward;
        if (npc_info.IsMaid == 1)
        {
            guide.mIsMaid = true;
        }
        else if (npc_info.IsMaid == 0)
        {
            guide.mIsMaid = false;
        }
        // The prefab instance is parented under the plot controller, given x position_x with
        // identity rotation and unit scale, and only then receives the guide data.
        var obj = UnityEngine.Object.Instantiate(mGuideNPCController) as GameObject;
        var controller = obj.GetComponent<GuideNPCController>();
        var trans = obj.transform;
		trans.parent = mPlotControllerTrans; 
		trans.localPosition = new Vector3(position_x, 0, 0);
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
		controller.InitWithGuideNPC(guide);
		return controller;
	}
    public NPCController GetNPCFromPool(int npc_id, int pos_index, int toward, int dialogue_frame_toward, int name_flag)
    {
        //返回NPC
        Debug.Log("get npc from pool, id is " + npc_id);
        // A pooled controller with the same NId is moved to slot pos_index and refaced; name_flag
        // is used only when a new guide NPC is made. If none is pooled, a config with that id must
        // exist, and only type 0 creates and pools an NPC, any other type returning null.
        NPCController npc_controller = null;
        for (int i = 0; i < mAllNPC.Count; i++)
        {
            NPCController temp_controller = mAllNPC[i];
            if (temp_controller.NId == npc_id)
            {
                npc_controller = temp_controller;
                //设定站位
                npc_controller.transform.localPosition = new Vector3(mNPCPositions[pos_index - 1], 0, 0);
                npc_controller.ChangeToward(toward);
                // Values 1 and 2 set the content direction; any other value keeps the current one.
                if (dialogue_frame_toward == 1)
                {
                    npc_controller.ChangeContentDirection(true);
                }
                else if (dialogue_frame_toward == 2)
                {
                    npc_controller.ChangeContentDirection(false);
                }
                break;
            }
        }
        if (npc_controller == null)
        {
            //没找到ID
            NPCInfoConf npc_info = GetNPCInfo(npc_id);
            int npc_pos = new int();
            switch (npc_info.NPCType)
            {
                case 0:
                    npc_pos = pos_index;
                    {
                        Debug.Log("CALL >>> CreatGuideNPC");
                        GuideNPCController t_controller = CreatGuideNPC(npc_info, mNPCPositions[npc_pos - 1], toward, dialogue_frame_toward, name_flag);
                        mAllNPC.Add(t_controller);
                        npc_controller = t_controller;
                    }
                    break;
                default: break;
            }
        }
        return npc_controller;
    }

	//将NPC添加到当前场景显示NPC列表
	public void AddToDisplayNPC(NPCController npc_controller)
	{
		// Compares references, so adding the same controller twice keeps one entry.
		for (int i = 0; i < mAllDisplayNPC.Count; i++)
		{
			NPCController temp_controller = mAllDisplayNPC[i];
			if (temp_controller == npc_controller)
			{
				return;
			}
		}
		mAllDisplayNPC.Add(npc_controller);
	}

	//获取NPC信息
	private NPCInfoConf GetNPCInfo(int npc_id)
	{
        // Linear search returning the first config with this id, or null when none matches.
        NPCInfoConf result = null;
		for (int i = 0; i < mNPCs.Length; i++)
		{
            NPCInfoConf npc = mNPCs[i];
			if (npc_id == npc.NPCId)
			{
				result = npc;
				break;
			}
		}
		return result;
	}

	//退出显示的NPC
	public void QuitDisplayNPC(int[] participate_NPC)
	{
		//需要退场的npc列表
		List<NPCController> remove_controllers = new List<NPCController>();
		// Removals are collected first because removing from mAllDisplayNPC inside this loop would
		// shift its indices.
		for (int i = 0; i < mAllDisplayNPC.Count; i++)
		{
			bool temp_remove = true;
			NPCController npc_controller = mAllDisplayNPC[i];
			for (int j = 0; j < participate_NPC.Length; j++)
			{
				int temp_npc = participate_NPC[j];
				if (npc_controller.NId == temp_npc)
				{
					temp_remove = false;
					break;
				}
			}
			if (temp_remove)
			{
				remove_controllers.Add(npc_controller);
			}
		}
		for (int i = 0; i < remove_controllers.Count; i++)
		{
			NPCController temp_controller = remove_controllers[i];
			temp_controller.AppearOrQuit(true);
			mAllDisplayNPC.Remove(temp_controller);
            // Quitting NPCs also leave the pool, so their id later gets a fresh instance instead
            // of reuse.
            mAllNPC.Remove(temp_controller);
		}
	}
	//改变显示NPC状态,归位
	public void ChangeDisplayNPCState(int[] npcs_id)
	{
		if (mTalkingNPCs == null)
		{
			mTalkingNPCs = new List<NPCController>();
		}
		mTalkingNPCs.Clear();
		// Displayed NPCs not named in npcs_id go Idle; named ones are collected in display order
		// as the talking list, without a state change here.
		for (int i = 0; i < mAllDisplayNPC.Count; i++)
		{
			bool temp_idle = true;
			NPCController npc_controller = mAllDisplayNPC[i];
			for (int j = 0; j < npcs_id.Length; j++)
			{
				int temp_npc_id = npcs_id[j];
				if (npc_controller.NId == temp_npc_id)
				{
					temp_idle = false;
					break;
				}
			}
			if (temp_idle)
			{
				npc_controller.ChangeState(NPCState.Idle);
			}
			else
			{
				mTalkingNPCs.Add(npc_controller);
			}
		}
	}
	//将当前说话的NPC放置于前方
	public void ChangeTalkingNPCZValue()
	{
		if (mTalkingNPCs == null)
		{
			Debug.LogError("no talking npcs");
			return;
		}
        // Talking NPCs get z -1, -3, -5 and so on in list order, two units apart.
        int index = -1;
		for (int i = 0; i < mTalkingNPCs.Count; i++)
		{
			NPCController controller = mTalkingNPCs[i];
			Vector3 pos = controller.gameObject.transform.localPosition;
			pos.z = index;
			controller.gameObject.transform.localPosition = pos;
            index -= 2;
		}
	}
    //获取NPC实例
    public NPCController[] GetNPCSControllerAccNPCSIdString(string npcs_id_str, int[] pos_index, int[] towards, int[] dialogue_frame_towards, int[] name_flags)
	{
		// Example: "3_7" yields two ids; more than three pieces or a position-count mismatch is
		// only logged and processing goes on, so every per-NPC array needs at least as many
		// entries as pieces.
		string[] npcs_id_string = npcs_id_str.Split('_');
		int npcs_count = npcs_id_string.Length;
		if (npcs_count > 3)
		{
			Debug.LogError("content count greater than 3");
		}
		if (npcs_count != pos_index.Length)
		{
			Debug.LogError("npc's count isn't equal to pos's count");
		}
		NPCController[] npcs_controller = new NPCController[npcs_count];
        int[] npcs_ids = PublicFunction.TranslateStringS(npcs_id_string);
		for (int i = 0; i < npcs_count; i++)
		{
            int npc_id = npcs_ids[i];
			int pos = pos_index[i];
            int toward = towards[i];
            int temp_dialogue_frame_toward = dialogue_frame_towards[i];
            int name_flag = name_flags[i];
            NPCController npc_controller = GetNPCFromPool(npc_id, pos, toward, temp_dialogue_frame_toward, name_flag);
			npcs_controller[i] = npc_controller;
		}
		return npcs_controller;
	}
    public int[] GetNPCSIdAccNPCSIdString(string npcs_id_str)
    {
        // Same split and over-three log as above, returning only the ids without touching the
        // pool.
        string[] npcs_id_string = npcs_id_str.Split('_');
        int npcs_count = npcs_id_string.Length;
        if (npcs_count > 3)
        {
            Debug.LogError("content count greater than 3");
        }
        int[] npcs_ids = PublicFunction.TranslateStringS(npcs_id_string);
        return npcs_ids;
    }

    public NPCInfoConf GetNPCInfoAccId(int npc_id)
    {
        // Public form of GetNPCInfo: first matching config or null.
        NPCInfoConf npc_info = null;
        for (int i = 0; i < mNPCs.Length; i++)
        {
            NPCInfoConf npc = mNPCs[i];
            if (npc.NPCId == npc_id)
            {
                npc_info = npc;
                break;
            }
        }
        return npc_info;
    }

	//场景释放的时候,对象池全部清除
	public void ClearPool()
	{
		//遍历对象池每个NPC,调用销毁接口
		for (int i = 0; i < mAllNPC.Count; i++)
		{
			NPCController npc_controller = mAllNPC[i];
			GameObject.Destroy(npc_controller.gameObject);
		}
		// Both lists are emptied, while mTalkingNPCs keeps its entries.
		mAllNPC.Clear();
		mAllDisplayNPC.Clear();
	}

	//初始化NPC站位
	public void InitiateNPCPositions()
	{
        // Four slot x positions, 192 apart and symmetric about 0; each call appends four more.
        mNPCPositions.Add(-288);
        mNPCPositions.Add(-96);
        mNPCPositions.Add(96);
        mNPCPositions.Add(288);
	}

    public void Init(Transform trans)
    {
        // Must run before GetNPCFromPool and the list methods, which rely on the pool, display
        // list, configs and prefab set here.
        mPlotControllerTrans = trans;
        mGuideNPCController = Resources.Load("Prefabs/GuideNPC");
        mNPCs = StaticConfigure.ins.npcs;
        InitiateNPCPositions();
        mAllDisplayNPC = new List<NPCController>();
        mAllNPC = new List<NPCController>();
    }
}
