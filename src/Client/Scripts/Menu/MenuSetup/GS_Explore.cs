/*
 * Game state that clears all menus and the resource cache on entry, then loads a stage scene
 * through LoadMap, and resets the camera background to black on leave.
 */
using UnityEngine;
using System;

public class GS_Explore : GameState {

    public override string Name { get { return "GS_Explore"; } }

    public GS_Explore()
    {

    }

    /// <summary>
    /// Params[6] picks the loader: 0 LoadSceneStageInfo, 1 LoadSceneLearnStageInfo, 2
    /// LoadSceneActityStageInfo, 3 LoadSceneMissionStageInfo; any other value loads nothing.
    /// Indexes 0, 1, 5 and 6 must hold boxed ints, or the casts throw.
    /// </summary>
    public override void OnEnterState(params object[] Params)
    {

        MenuManager.ins.UnloadAllMenus();
        CKResCache.ins.ClearAll();
        //(mapId ,floor, StageInfoData, objDelegate, callback,0) 
        if ((int)Params[6] == 0)
            LoadMap.ins.LoadSceneStageInfo((int)Params[0], (int)Params[1], (StageInfoData)Params[2], (Type)Params[3], (Action)Params[4], (int)Params[5]);
        else if ((int)Params[6] == 2)
            LoadMap.ins.LoadSceneActityStageInfo((int)Params[0], (int)Params[1], (StageInfoData)Params[2], (Type)Params[3], (Action)Params[4], (int)Params[5]);
        else if ((int)Params[6] == 1)
            LoadMap.ins.LoadSceneLearnStageInfo((int)Params[0], (int)Params[1], (StageInfoData)Params[2], (Type)Params[3], (Action)Params[4], (int)Params[5]);
        else if ((int)Params[6] == 3)
            LoadMap.ins.LoadSceneMissionStageInfo((int)Params[0], (int)Params[1], (StageInfoData)Params[2], (Type)Params[3], (Action)Params[4], (int)Params[5]);
    }

    public override void OnUpdate()
    {
    }

    public override void OnLeaveState(GameState newState)
    {
        Camera.main.backgroundColor = Color.black;
    }
}
