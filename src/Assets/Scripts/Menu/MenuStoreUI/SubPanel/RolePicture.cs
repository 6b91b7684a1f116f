/*
 * A store sub-panel that shows one large character picture. Init(iconName) makes it visible and
 * loads the named texture into Picture through UINPCIcon512, and Close hides the whole game
 * object.
 */
using Assets.Scripts.Menu.Common;
using UnityEngine;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel {
    public class RolePicture : UIBaseControl {
        public UITexture Picture;
        public UnityEngine.GameObject Main;

        public override void OnCreate() {
            gameObject.SetActive(true);
        }

        public virtual void Init(string iconName) {
            Show();
            UINPCIcon512.SetTexture(Picture, iconName);
        }

        public override void Init() {
        }

        public override void Show() {
            gameObject.SetActive(true);
        }

        public override void Refresh() {
        }

        public override void Close() {
            gameObject.SetActive(false);
        }
    }
}
