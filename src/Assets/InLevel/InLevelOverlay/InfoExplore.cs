/*
 * Turns a press on this widget into a goal report. While the shared LoadMap is in map mode, it
 * switches to info mode, builds the localized goal text with live progress, and shows that text in
 * a centred system-layer message box. CloseInfo, passed to that box, is the only step here that
 * restores map mode, so presses do nothing until it runs.
 */
using UnityEngine;

public class InfoExplore : MonoBehaviour {
	void OnPress(bool isPressed)
	{
		if(LoadMap.ins.CurrentMode == SelectMode.MapMode)
		{
			// Only the press-down call acts; the release call is ignored.
			if(isPressed)
			{
				LoadMap.ins.CurrentMode = SelectMode.INFOMode;
				string Desc = Localization.instance.Get(LoadMap.ins.CurrentSceneConfig.GoalDescription);
				// Goal type 1 adds one line with the CheckKillEnemy count over the total enemy
				// count, such as "  7 / 20".
				if(LoadMap.ins.CurrentSceneConfig.GoalType == 1)
				{
					Desc +="\n" + Localization.instance.Get("EXPLORE_QuestAllEnemyDesc")
							+"  " + LoadMap.ins.CheckKillEnemy().ToString()
							+" / " + LoadMap.ins.TotalEnemyCount.ToString();
				}
				else if(LoadMap.ins.CurrentSceneConfig.GoalType == 2)
				{
					// Goal type 2 adds a line for each of the three slots whose ID is zero or
					// more. Each line shows FindObjectFromHash's count for that enemy ID over the
					// slot's amount; a negative ID skips the slot.
					if(LoadMap.ins.CurrentSceneConfig.GoalID1 >= 0)
					Desc +="\n" + Localization.instance.Get("EXPLORE_QuestEmenyDesc")
							+"  " + LoadMap.ins.FindObjectFromHash(MapObjectType.EnemyObject,LoadMap.ins.CurrentSceneConfig.GoalID1).ToString()
							+" / " + LoadMap.ins.CurrentSceneConfig.GoalAmount1.ToString();
					if(LoadMap.ins.CurrentSceneConfig.GoalID2 >= 0)
					Desc +="\n" + Localization.instance.Get("EXPLORE_QuestEmenyDesc")
							+"  " + LoadMap.ins.FindObjectFromHash(MapObjectType.EnemyObject,LoadMap.ins.CurrentSceneConfig.GoalID2).ToString()
							+" / " + LoadMap.ins.CurrentSceneConfig.GoalAmount2.ToString();
					if(LoadMap.ins.CurrentSceneConfig.GoalID3 >= 0)
					Desc +="\n" + Localization.instance.Get("EXPLORE_QuestEmenyDesc")
							+"  " + LoadMap.ins.FindObjectFromHash(MapObjectType.EnemyObject,LoadMap.ins.CurrentSceneConfig.GoalID3).ToString()
							+" / " + LoadMap.ins.CurrentSceneConfig.GoalAmount3.ToString();
				}
				else if(LoadMap.ins.CurrentSceneConfig.GoalType == 3)
				{
					// Goal type 3 does the same for item goals and also shows the item's localized
					// name, found by ItemId in the static item list.
					if(LoadMap.ins.CurrentSceneConfig.GoalID1 >= 0)
					Desc +="\n" + Localization.instance.Get("EXPLORE_QuestItemDesc")
						 	+"  " + Localization.instance.Get(StaticConfigure.ins.items.Find(x => x.ItemId ==   LoadMap.ins.CurrentSceneConfig.GoalID1).ItemName)
							+"  " + LoadMap.ins.FindObjectFromHash(MapObjectType.ItemObject,LoadMap.ins.CurrentSceneConfig.GoalID1).ToString()
							+" / " + LoadMap.ins.CurrentSceneConfig.GoalAmount1.ToString();
					if(LoadMap.ins.CurrentSceneConfig.GoalID2 >= 0)
					Desc +="\n" + Localization.instance.Get("EXPLORE_QuestItemDesc")
						 	+"  " + Localization.instance.Get(StaticConfigure.ins.items.Find(x => x.ItemId ==   LoadMap.ins.CurrentSceneConfig.GoalID2).ItemName)
							+"  " + LoadMap.ins.FindObjectFromHash(MapObjectType.ItemObject,LoadMap.ins.CurrentSceneConfig.GoalID2).ToString()
							+" / " + LoadMap.ins.CurrentSceneConfig.GoalAmount2.ToString();
					if(LoadMap.ins.CurrentSceneConfig.GoalID3 >= 0)
					Desc +="\n" + Localization.instance.Get("EXPLORE_QuestItemDesc")
						 	+"  " + Localization.instance.Get(StaticConfigure.ins.items.Find(x => x.ItemId ==   LoadMap.ins.CurrentSceneConfig.GoalID3).ItemName)
							+"  " + LoadMap.ins.FindObjectFromHash(MapObjectType.ItemObject,LoadMap.ins.CurrentSceneConfig.GoalID3).ToString()
							+" / " + LoadMap.ins.CurrentSceneConfig.GoalAmount3.ToString();
				}
				// Other goal types show only the base description.
				Singleton<MenuMessageBox>.ins.Show(Desc ,null,UIWidget.Pivot.Center,CloseInfo,0,E_ModalLayer.System);
			}
		}
	}
	private void	CloseInfo()
	{
		LoadMap.ins.CurrentMode = SelectMode.MapMode;
	}
}
