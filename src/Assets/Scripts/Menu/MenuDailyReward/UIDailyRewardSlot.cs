/*
 * One page of the reward list, holding five reward cells. Init checks that five cells are wired,
 * stores the data, and fills the cells one per frame in a coroutine, hiding cells beyond the end
 * of the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Assets.Scripts.Menu.Common;
using Soul;
using UnityEngine;

namespace Assets.Scripts.Menu.MenuDailyReward
{
    public class UIDailyRewardSlot : DragSlotItemBaseControl<InnerSlotItemData>
    {
        public List<UIDailyRewardItem> InnerRewardItems;

        public override int DefaultItemNumberInASlot
        {
            get { return 5; }
        }

        public override void Init(int slotIndex, List<InnerSlotItemData> rewardDataList)
        {
            // If there are not exactly five cells, the slot logs an error and is not initialised.
            if (DefaultItemNumberInASlot != InnerRewardItems.Count)
            {
                Debug.LogError("Miss reference Item For UIDailyRewardSlot");
                return;
            }
            base.Init(slotIndex, rewardDataList);
            _inputDataList = rewardDataList;
            StartCoroutine(InnerInit());
        }
        private List<InnerSlotItemData> _inputDataList;
        private System.Collections.IEnumerator InnerInit()
        {
            // Waits one frame first. Each cell then gets its global day index, so slot 2 at
            // position 3 is day index 13.
            yield return null;
            for (var i = 0; i < DefaultItemNumberInASlot; i++)
            {
                if (i < _inputDataList.Count)
                {
                    InnerRewardItems[i].Init((int)(CurrentIndex * DefaultItemNumberInASlot + i), _inputDataList[i]);
                }
                else
                {
                    InnerRewardItems[i].Disable();
                }
                yield return null;
            }
        }
    }
}
