/*
 * Configures the drag-slot scroller of VIP description slots by overriding its defaults: a
 * horizontal spring direction, a spring target position of (0, -70), and spring opening turned
 * off.
 */
using Assets.Scripts.Menu.Common;
using UnityEngine; 

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel {
    public class VIPMinimizedDescriptionUI : DragSlotsControl<UISlotInVIPMinimizedDescriptionUI, VIPMinimizedDescriptionUISlotData> {
        public override Vector3 DefaultSpringTargetPosition {
            get { return new Vector3(0, -70); }
        }

        public override SprintDirection DefaultSpringDirection {
            get { return SprintDirection.Horizontal; }
        }

        public override bool DefaultOpenSpring {
            get { return false; }
        }
    }
}
