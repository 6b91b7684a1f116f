/*
 * Base for a slot control that binds a list of TSlotData to an index. The GameObject stays active
 * while its Core child is hidden on creation and toggled by Show and Close. Init records the index
 * and renames the object, and Refresh with a list re-runs Init at the stored index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Menu.Common
{
    public abstract class DragSlotItemBaseControl<TSlotData> : UIBaseControl
    {
        public int CurrentIndex { get; protected set; }

        public GameObject Core;
        public abstract int DefaultItemNumberInASlot { get; }

        public override void OnCreate()
        {
            gameObject.SetActive(true);
            // The root stays active while only Core is hidden, so the slot can be set up before it
            // is shown.
            Core.SetActive(false);
        }

        public override void Show()
        {
            Core.SetActive(true);
        }

        public override void Close()
        {
            Core.SetActive(false);
        }

        public override void Refresh()
        {
        }

        public virtual void Refresh(List<TSlotData> UIDataList)
        {
            // Reuses the index from the last Init, which is 0 if Init was never called.
            Init(CurrentIndex, UIDataList);
        }

        public override void Init()
        {
        }

        public virtual void Init(int slotIndex, List<TSlotData> rewardDataList)
        {
            CurrentIndex = slotIndex;
            // The index is padded to at least two digits: 3 gives "slot_03", 12 gives "slot_12"
            // and 123 gives "slot_123".
            name = string.Format("slot_{0:00}", slotIndex);
        }
    }
}
