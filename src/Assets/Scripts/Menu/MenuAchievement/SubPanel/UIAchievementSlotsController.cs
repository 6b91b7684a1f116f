/*
 * Hosts UIAchievementSlot items for AchievementDragSlotData, overriding only
 * DefaultSpringTargetPosition to (-90, -90, 0).
 */
using Assets.Scripts.Menu.Common;
using UnityEngine;


namespace Assets.Scripts.Menu.MenuAchievement.SubPanel
{
    internal class UIAchievementSlotsController : DragSlotsControl<UIAchievementSlot, AchievementDragSlotData>
    {
        public override Vector3 DefaultSpringTargetPosition { get { return new Vector3(-90, -90,0); } }
    }
}
