/*
 * Shows a gold advertisement banner, plus a nested message box that repeats the picture with a
 * localized description. Both pictures load through UIDynamicBanner from the same relative path
 * with a .jpg extension. Tapping the banner opens the box and the close handler hides it; OnCreate
 * hides the box first, so it only appears on request.
 */
using System;
using Assets.Scripts.Menu.Common;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel.gold {
    public class GoldADBanner : UIBaseControl {
        /// <summary>
        /// Serializable, so its fields can be assigned as one group in the Unity inspector.
        /// </summary>
        [Serializable]
        public class GoldADBannerMessage {
            public UILabel Description;
            public UnityEngine.GameObject Main;
            public UITexture Picture;

            public void Show()
            {
                Description.text = "STORE_GoldBannerDesciption".ToLoc();
                string BannerIconPath = "../WWWLoad/BillingExtra/banner";
                UIDynamicBanner.SetTexture(Picture, BannerIconPath, ".jpg");
                Main.SetActive(true);
            }

            public void Close() {
                Main.SetActive(false);
            }
        }

        public GoldADBannerMessage BannerMessageBox;
        public UnityEngine.GameObject Main;
        public UITexture Picture;

        public override void OnCreate() {
            BannerMessageBox.Close();
            gameObject.SetActive(true);
        }

        public override void Init() {
            Show();
            string BannerIconPath = "../WWWLoad/BillingExtra/banner";
            UIDynamicBanner.SetTexture(Picture, BannerIconPath, ".jpg");
        }

        public override void Show() {
            gameObject.SetActive(true);
        }

        public override void Refresh() {
        }

        public override void Close() {
            gameObject.SetActive(false);
        }

        public void OnClickDescription()
        {
            BannerMessageBox.Show();
        }

        public void OnClickCloseDescription() {
            BannerMessageBox.Close();
        }
    }
}
