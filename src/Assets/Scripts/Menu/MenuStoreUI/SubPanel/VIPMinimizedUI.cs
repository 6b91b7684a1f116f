/*
 * Shows the local player's VIP level, experience bar and the experience still needed, plus an
 * optional pop-up with one description slot per VIP level. Init sets CurrentUpdateState to Init.
 * The per-frame Update then runs Trigger, which fills the labels from PlayerInfoManager at once
 * and marks Finish, and afterwards shows Core and goes Idle. From Idle it re-enters Init each time
 * IsReachTriggerTime reports true, until Close sets None. The left and right handlers step
 * _currentSprintSlot through the pop-up and keep the arrows matched to the ends.
 */
using E_ButtonEvent = Assets.Scripts.Menu.Common.NGUIEventType.E_ButtonEvent;
using T_PostButtonEvent = Assets.Scripts.Menu.Common.NGUIEventType.T_PostButtonEvent;
using Assets.Scripts.Menu.Common;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel {
    public class VIPMinimizedUI : UIBaseControl {
        public UnityEngine.GameObject LeftButton;
        public UnityEngine.GameObject RightButton;
        /// <summary>
        /// Index of the slot the pop-up is sprung to; reset to 0 in Init and changed only by the
        /// arrow handlers.
        /// </summary>
        private uint _currentSprintSlot;
        public UnityEngine.GameObject Core;
        public UILabel CurrentVipExp;
        public UILabel CurrentVipLevel;
        public UILabel ExtendedDescription;
        public VIPMinimizedDescriptionUI MinimizedDescription;
        public UnityEngine.GameObject MinimizedDescriptionMain;
        public UISlider VIPSlider;

        public override void OnCreate() {
            gameObject.SetActive(true);
            Core.SetActive(false);
            // MinimizedDescriptionMain may be unassigned, hence the check.
            if (MinimizedDescriptionMain != null)
                MinimizedDescriptionMain.SetActive(false);
        }

        private void OnClickLeft() {
            // At slot 0 there is nothing further left, so the tap is ignored.
            if (_currentSprintSlot == 0) {
                return;
            }

            // Moving from slot 1 lands on slot 0, so the left arrow is hidden; the right arrow
            // always shows after a step left.
            if (_currentSprintSlot == 1) {
                LeftButton.SetActive(false);
                RightButton.SetActive(true);
            }
            else {
                LeftButton.SetActive(true);
                RightButton.SetActive(true);
            }

            // The pre-decrement means the spring target is the new slot, e.g. slot 3 springs to 2.
            MinimizedDescription.SpringToSlot(--_currentSprintSlot);
        }

        private void OnClickRight() {
            if (MinimizedDescription.IsReachSpringEnd(_currentSprintSlot)) {
                return;
            }

            // Tests the slot being moved to: if the scroller reports it as the end, the right
            // arrow is hidden.
            if (MinimizedDescription.IsReachSpringEnd(_currentSprintSlot + 1)) {
                LeftButton.SetActive(true);
                RightButton.SetActive(false);
            }
            else {
                LeftButton.SetActive(true);
                RightButton.SetActive(true);
            }

            MinimizedDescription.SpringToSlot(++_currentSprintSlot);
        }

        public override void Show() {
            Core.SetActive(true);
        }

        public void OnClickDescription() {
            UnityEngine.Debug.Log(GetType() + ">>OnClickDescription");
            if (MinimizedDescription != null) {
                MinimizedDescriptionMain.SetActive(true);
                Singleton<MenuConnecting>.ins.Show();
                System.Collections.Generic.List<VIPMinimizedDescriptionUISlotData> tempList =
                    new System.Collections.Generic.List<VIPMinimizedDescriptionUISlotData>();

                // One empty data item per VIP level, e.g. a MaxVIPLevel of 10 gives ten slots that
                // use the keys STORE_VIP1 to STORE_VIP10.
                for (int i = 0; i < Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxVIPLevel; i++) {
                    tempList.Add(new VIPMinimizedDescriptionUISlotData {
                    });
                }

                MinimizedDescription.Init(tempList, 0);
            }
        }

        public void OnClickCloseDescription() {
            if (MinimizedDescription != null) {
                MinimizedDescription.Close();
                MinimizedDescriptionMain.SetActive(false);
            }
        }

        public override void Refresh() {
        }

        protected override int ConstTimeGapForIdleCheck {
            get { return 1; }
        }

        public override void Init() {
            // Starts the Update cycle; the arrows are reset only when a description scroller is
            // assigned.
            CurrentUpdateState = UpdateState.Init;
            if (MinimizedDescription != null) {
                _currentSprintSlot = 0;
                LeftButton.SetActive(false);
                RightButton.SetActive(true);
            }
        }

        public override void Close() {
            CurrentUpdateState = UpdateState.None;
            Core.SetActive(false);
        }

        private void GetUIData() {
            CurrentUpdateState = UpdateState.IsDoing;
        }

        private void CallbackOfSuccess() {
            CurrentUpdateState = UpdateState.Finish;

            float currentExp = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipExp;
            float maxExp = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.VipLVExp;
            // Experience is clamped to the level requirement so the bar stops at full, e.g. 150 of
            // 100 shows 100/100.
            if (currentExp > maxExp)
                currentExp = maxExp;

            VIPSlider.sliderValue = currentExp / maxExp;

            // Any level below 1 is shown as VIP0.
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv < 1)
                CurrentVipLevel.text = "VIP0";
            else
                CurrentVipLevel.text = "VIP" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv;

            CurrentVipExp.text = currentExp + "/" + maxExp;

            // Below the maximum level, the STORE_IncreaseVIP format receives the missing
            // experience and the next level, e.g. 40 of 100 at level 2 fills in 60 and 3.
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv <
                Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxVIPLevel) {
                ExtendedDescription.text = string.Format(Localization.instance.Get("STORE_IncreaseVIP"),
                    (maxExp - currentExp), Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv + 1);
            }
            else {
                ExtendedDescription.text = Localization.instance.Get("STORE_IncreaseVIPFull");
            }
        }

        private void CallbackOfFailed() {
            CurrentUpdateState = UpdateState.Failed;
        }

        protected override void Trigger() {
            base.Trigger();
            GetUIData();
            // The data is already held locally, so the success step follows immediately.
            CallbackOfSuccess();
        }

        private void Update() {
            if (CurrentUpdateState == UpdateState.Init) {
                CurrentUpdateState = UpdateState.EnterTrigger;
                Trigger();
                // Returning defers showing Core to the next frame's Finish check.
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
