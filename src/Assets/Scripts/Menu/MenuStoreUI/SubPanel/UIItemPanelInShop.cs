/*
 * Drag-slot container for the item store with its own spring target position. OnItemPressTutorial
 * ticks the first slot's UICheckbox and, if there is no slot or checkbox, logs an error instead of
 * throwing.
 */
using UnityEngine;
using Assets.Scripts.Menu.Common;
using System;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel
{
	internal class UIItemPanelInShop : Assets.Scripts.Menu.Common.DragSlotsControl<UISlotInItemPanel, ItemPanelDragSlotData>
	{
		public override Vector3 DefaultSpringTargetPosition
		{
			get
			{
				return new Vector3(180f, -60, 0);
			}
		}

		public void OnItemPressTutorial()
		{
			try
			{
				SlotItemList[0].GetComponent<UICheckbox>().isChecked = true;
			}
			catch (Exception)
			{
				Debug.LogError("OnItemPressTutorial");
			}
		}
	}
}
