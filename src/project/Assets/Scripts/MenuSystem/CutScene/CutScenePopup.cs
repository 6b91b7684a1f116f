/*
 * Declares TestViewManager, whose startView takes a view id, a mission-engine finish callback and
 * an entity index.
 */
using UnityEngine;
using Config;

public class TestViewManager
{
    public void startView(int id, CMissionEngine.FinishEntityDelegate finishCB, int entityDataIndex)
    {
    }
}
