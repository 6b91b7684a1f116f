/*
 * One slot of the VIP description scroller, holding one entry per slot. After the base Init, the
 * title and description are looked up from localization keys built from the slot's index.
 */
using System.Collections.Generic;
using Assets.Scripts.Menu.Common; 
using Assets.Scripts.FSM;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel {
    public class UISlotInVIPMinimizedDescriptionUI : DragSlotItemBaseControl<VIPMinimizedDescriptionUISlotData> {
        public UILabel Description;
        public UILabel Title;

        public override int DefaultItemNumberInASlot {
            get { return 1; }
        }

        public override void Init(int slotIndex, List<VIPMinimizedDescriptionUISlotData> rewardDataList) {
            base.Init(slotIndex, rewardDataList);
            InnerInit();
        }

        private void InnerInit() {
            // CurrentIndex is shifted by one, so slot 0 uses the key STORE_VIP1Name.
            Title.text = string.Format("STORE_VIP{0}Name", CurrentIndex + 1).ToLoc();
            Description.text = string.Format("STORE_VIP{0}Desc", CurrentIndex + 1).ToLoc();
        }
    }
}
