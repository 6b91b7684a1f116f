/*
 * When a press is released, copies this entry's level flag, id and array index into the world map
 * menu, and copies them into LoadMap only for Level entries.
 */
using UnityEngine;
using SimpleJson;

public class UIMenySelectList : MonoBehaviour
{
	public bool Level = true;//1:关底 0:炼狱
	public int IndexID = -1;  //关底，炼狱 低级别的关卡id
	public int LevelArrayIndexID = -1;  //以上字段的选中下标（默认为-1 ，无数据，如果是二维数模式下的数据，即关卡id 与数组index 不一定是同个id）

    private void OnPress(bool isPressed)
    {
        // Acts on release only, so nothing is selected until the press ends.
        if (!isPressed)
        {
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectId = IndexID;
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectArrayIdIndex = LevelArrayIndexID;
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectLevel = Level;

            //只有低级别的小怪与底关地图下做数据存储， 避免重复
            if (Level)
            {
                MonoSingleton<LoadMap>.ins.SelectArrayIdIndex = LevelArrayIndexID;
                MonoSingleton<LoadMap>.ins.SelectId = IndexID;
                MonoSingleton<LoadMap>.ins.SelectLevel = Level;
            }
        }
    }
}
