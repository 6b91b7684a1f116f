/*
 * Scrolling list of reward pages built on the shared drag-slot control; only the spring target
 * position is set here.
 */
using Assets.Scripts.Menu.Common;
using UnityEngine;

namespace Assets.Scripts.Menu.MenuDailyReward
{
    public class UIDailyRewardSlotsControl : DragSlotsControl<UIDailyRewardSlot, InnerSlotItemData>
    {
        public override Vector3 DefaultSpringTargetPosition
        {
            get { return new Vector3(0, -30, -10); }
        }
    }
}
