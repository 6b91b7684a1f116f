/*
 * Shows the store title, its icon and the local player's gold. Init(title, iconName) sets the
 * title and icon and sets CurrentUpdateState to Init. The per-frame Update then moves to
 * EnterTrigger and runs Trigger, which reads the gold at once and marks Finish; on a later frame
 * Update shows Main and goes Idle. From Idle it returns to Init whenever the base class's
 * IsReachTriggerTime reports true, so the gold label is re-read repeatedly until Close sets the
 * state to None.
 */
using Assets.Scripts.Menu.Common;
using Assets.Scripts.Menu.MenuStoreUI.SubPanel.gold;
using UnityEngine;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel {
    public class StoreTitleUI : UIBaseControl {
        public UILabel GoldenValue;
        public UnityEngine.GameObject Main;
        public UISprite MainIcon;
        public UILabel MainTitle;

        private string _titleName;
        private string _iconName;

        public override void OnCreate() {
            gameObject.SetActive(true);
            Main.SetActive(false);
        }

        public override void Show() {
            Main.SetActive(true);
        }

        public override void Refresh() {
        }

        /// <summary>
        /// The base class's idle-timing value, set to 1 for this panel.
        /// </summary>
        protected override int ConstTimeGapForIdleCheck {
            get { return 1; }
        }

        public override void Init() {
        }

        public virtual void Init(string title, string iconName) {
            MainTitle.text = title;
            MainIcon.spriteName = iconName;

            CurrentUpdateState = UpdateState.Init;
        }

        public override void Close() {
            CurrentUpdateState = UpdateState.None;

            Main.SetActive(false);
        }

        private void GetUIData() {
            CurrentUpdateState = UpdateState.IsDoing;
        }

        private void CallbackOfSuccess() {
            CurrentUpdateState = UpdateState.Finish;
            // Formatted with the invariant culture plus a G suffix, e.g. 1200 gold shows "1200G".
            GoldenValue.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold.ToString(System.Globalization.CultureInfo.InvariantCulture) + "G";

        }

        private void CallbackOfFailed() {
            CurrentUpdateState = UpdateState.Failed;
        }

        protected override void Trigger() {
            base.Trigger();
            GetUIData();
            CallbackOfSuccess();
        }

        private void Update() {
            if (CurrentUpdateState == UpdateState.Init) {
                CurrentUpdateState = UpdateState.EnterTrigger;
                Trigger();
                // Returning here means the Finish check below waits for the next frame before
                // showing Main.
                return;
            }

            if (CurrentUpdateState == UpdateState.Finish) {
                CurrentUpdateState = UpdateState.Idle;
                Show();
            }

            if (CurrentUpdateState == UpdateState.Idle) {
                if (IsReachTriggerTime()) {
                    CurrentUpdateState = UpdateState.Init;
                }
            }
        }
    }
}
