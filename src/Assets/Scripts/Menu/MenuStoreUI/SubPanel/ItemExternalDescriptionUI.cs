/*
 * Shows an item's title, description and icon in a popup. OnCreate keeps the component active but
 * hides Core, and Show and Close toggle Core. Init(title, description, iconName) shows the popup
 * and fills in the fields.
 */
using Assets.Scripts.Menu.Common;
using UnityEngine;
using Aspects;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel
{
	internal class ItemExternalDescriptionUI : Assets.Scripts.Menu.Common.UIBaseControl
	{
		public UILabel Description;
		public UITexture Icon;
		public UnityEngine.GameObject Core;
		public UILabel Title;
		public override void OnCreate()
		{
			this.gameObject.SetActive(true);
			this.Core.SetActive(false);
		}

		public virtual void Init(string title, string description, string iconName)
		{
			Show();

			UIItemIcon96.SetTexture(Icon, iconName);
			Title.text = title;
			Description.text = description;
		}

		public override void Init()
		{
		}

		public override void Show()
		{
			Core.SetActive(true);
		}

		public override void Refresh()
		{
		}

		public override void Close()
		{
			Core.SetActive(false);
		}
	}
}
