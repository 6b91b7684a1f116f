/*
 * Game state whose entry starts the beginner guide through BeginnerGuideManager; its update and
 * leave hooks do nothing.
 */
using UnityEngine;

public class GS_Tutorial : GameState {

    public override string Name { get { return "GS_Tutorial"; } }

    public GS_Tutorial()
    {

    }

    public override void OnEnterState(params object[] Params)
    {
        BeginnerGuideManager.Instance().StartBeginnerGuide();
    }

    public override void OnUpdate()
    {
    }

    public override void OnLeaveState(GameState newState)
    {
    }
}
