/*
 * Spreads a list of data items over a pool of slot widgets, each slot holding up to
 * DefaultItemNumberInASlot items, and scrolls a SpringPanel to the slot containing a chosen item.
 * OnCreate seeds the pool with ReferenceSlot. Init starts a coroutine that works across frames: it
 * clones ReferenceSlot when more slots are needed and terminates surplus slots from the end. It
 * then repositions the UIGrid, springs to the requested item and shows every slot. Slot i receives
 * items i*N through i*N+N-1, where N is DefaultItemNumberInASlot. For an empty list all slots and
 * the grid are deactivated instead, and in both cases the MenuConnecting singleton is hidden at
 * the end.
 */
using Core.Common.Menu;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Menu.Common
{

    /// <summary>
    /// 1. TDragSlotItem: It's the 'DefaultItemNumberInASlot' to display in GUI.
    /// 2. TSlotData: The data item provided to 'DragSlotItemBaseControl'.
    /// </summary>
    public abstract class DragSlotsControl<TDragSlotItem, TSlotData> : UIBaseControl 
        where TDragSlotItem : DragSlotItemBaseControl<TSlotData>
    {
        /// <summary>
        /// Chooses the axis for both clone offsets and spring offsets: Vectical works along y with
        /// cellHeight, Horizontal along x with cellWidth.
        /// </summary>
        public enum SprintDirection
        {
            Vectical,
            Horizontal,
        }
        public UIGrid AllSlotsPackageGrid;
        public TDragSlotItem ReferenceSlot;
        public SpringPanel SlotsSpringPanel;

        /// <summary>
        /// Spring target for slot 0; other slots are reached by adding whole cell sizes to it.
        /// </summary>
        public abstract Vector3 DefaultSpringTargetPosition { get; }
        
        /// <summary>
        /// Entry i displays the i-th group of items; after OnCreate, entry 0 is ReferenceSlot
        /// itself.
        /// </summary>
        protected readonly List<TDragSlotItem> SlotItemList = new List<TDragSlotItem>();

        public virtual bool DefaultOpenSpring
        {
            get { return true; }
        }

        public virtual SprintDirection DefaultSpringDirection
        {
            get
            {
                return SprintDirection.Vectical;
            }
        }
		public override void OnCreate()
		{
			// The guard keeps repeated OnCreate calls from adding the reference slot twice.
			if (SlotItemList.Count == 0)
			{
				SlotItemList.Add(ReferenceSlot);
			}
			gameObject.SetActive(true);
		}

        public override void Show()
        {
			gameObject.SetActive(true);
        }

        public override void Init()
        {
            Show();
        }

        public override void Refresh()
        {
            foreach (TDragSlotItem dragSlotItem in SlotItemList)
            {
                dragSlotItem.Show();
            }
        }

		/// <summary>
		/// Starts a fresh layout coroutine through Init.
		/// </summary>
		public virtual void Refresh(List<TSlotData> allSlotDatas, uint springslotTo)
		{
            Init(allSlotDatas, springslotTo);
		}

        public override void Close()
        {
            foreach(TDragSlotItem dragSlotItem in SlotItemList)
            {
                dragSlotItem.Close();
            }
        }

        public virtual void Init(List<TSlotData> allSlotDatas, uint springslotTo = 0)
        {
            Show();
            // Returns at once; slots are filled and positioned over the following frames.
            StartCoroutine(AsynInitCore(allSlotDatas, springslotTo));
        }

        private IEnumerator AsynInitCore(List<TSlotData> allItemStateList, uint springslotTo)
        {
            if (allItemStateList.Count > 0)
            {
                // Number of slots needed, rounded up; e.g. 10 items with N = 4 gives 3 slots
                // holding 4, 4 and 2 items.
                int realDataCount = (int)System.Math.Ceiling(System.Math.Abs((allItemStateList.Count * 1.0f) / ReferenceSlot.DefaultItemNumberInASlot));
                // The loop covers the larger of the pool size and the needed count: lower indices
                // receive data, higher ones trigger removal.
                int maxItemCount = SlotItemList.Count > realDataCount ? SlotItemList.Count : realDataCount;
                yield return null;
                for (int i = 0; i < maxItemCount; i++)
                {
                    if (i < realDataCount)
                    {
                        if (i >= SlotItemList.Count)
                        {
                            GameObject clone;
                            if (this.DefaultSpringDirection == SprintDirection.Vectical)
                            {
                                // The clone is offset one unit down (vertical) or one unit right
                                // (horizontal) from the reference; the grid repositions it later.
                                clone = ReferenceSlot.Clone(ReferenceSlot.transform.localPosition - Vector3.up, ReferenceSlot.transform.localScale, ReferenceSlot.transform.localRotation);
                            }
                            else
                            {
                                clone = ReferenceSlot.Clone(ReferenceSlot.transform.localPosition - Vector3.left, ReferenceSlot.transform.localScale, ReferenceSlot.transform.localRotation);
                            }
                            yield return null;
                            var zeroItem = clone.GetComponent<TDragSlotItem>();
                            if (zeroItem == null)
                            {
                                DestroyImmediate(clone);
                            }
                            else
                            {
                                SlotItemList.Add(zeroItem);
                            }
                        }
                        List<TSlotData> itemListForOneSlot = new List<TSlotData>();
                        // The last slot may receive fewer than N items.
                        for (int j = 0; j < ReferenceSlot.DefaultItemNumberInASlot; j++)
                        {
                            int itemIndex = i * ReferenceSlot.DefaultItemNumberInASlot + j;
                            if (itemIndex < allItemStateList.Count)
                            {
                                itemListForOneSlot.Add(allItemStateList[itemIndex]);
                            }
                        }
                        SlotItemList[i].gameObject.SetActive(true);
                        SlotItemList[i].Init(i, itemListForOneSlot);
                        yield return null;
                    }
                    else
                    {
                        // Each surplus iteration removes the current last entry; e.g. a pool of 5
                        // with 3 needed removes entries 4 and then 3.
                        int currentSlotSize = SlotItemList.Count;
                        SlotItemList[currentSlotSize - 1].Terminate();
                        SlotItemList.RemoveAt(currentSlotSize - 1);
                        yield return null;
                    }
                }
                // With sorted set, NGUI's UIGrid orders children by name, and repositionNow makes
                // it lay them out again.
                AllSlotsPackageGrid.gameObject.SetActive(true);
                AllSlotsPackageGrid.enabled = true;
                AllSlotsPackageGrid.sorted = true;
                AllSlotsPackageGrid.repositionNow = true;
                yield return null;

                // Springing happens one frame after the grid reposition request.
                SpringToSlot(springslotTo);
                yield return null;
                // When the spring is not open by default, slots are shown only after four extra
                // frames.
                if (!this.DefaultOpenSpring)
                {
                    yield return null;
                    yield return null;
                    yield return null;
                    yield return null;
                }
                foreach (var refreshItem in SlotItemList)
                {
                    refreshItem.Show();
                }
            }
            else
            {
                foreach (var refreshItem in SlotItemList)
                {
                    refreshItem.gameObject.SetActive(false);
                }
                AllSlotsPackageGrid.gameObject.SetActive(false);
            }
            // Runs on both the filled and the empty path.
            Singleton<MenuConnecting>.ins.Hide();
        }

        /// <summary>
        /// Whether the slot item position is reach the controls's reference list border
        /// </summary>
        /// <param name="slotIndex">index to all items list</param>
        /// <returns></returns>
        public bool IsReachSpringEnd(uint slotIndex)
        {
            // Compares a slot count rather than an item index divided by N. Both sides widen to
            // long, so with an empty pool Count - 1 is -1 and the result is true.
            if(slotIndex >= SlotItemList.Count - 1)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Spring to that slot
		/// </summary>
		/// <param name="slotIndex">index to all items list</param>
		public void SpringToSlot(uint slotIndex)
		{
			// spring to the corresponding slot.
			long slotNum = slotIndex / ReferenceSlot.DefaultItemNumberInASlot;
			// slotNum is the slot containing item slotIndex (e.g. item 9 with N = 4 is slot 2) and
			// is capped at the pool size.
			if (slotNum >= SlotItemList.Count)
			{
				slotNum = SlotItemList.Count;
			}
			// For slot 0 the spring runs in two stages: first to one cell beyond the default
			// target at strength 100, then back to the default at strength 50, disabling the panel
			// when it settles.
			if (slotNum <= 0)
			{

				SlotsSpringPanel.strength = 100;
                if (this.DefaultSpringDirection == SprintDirection.Vectical)
                {
                    SlotsSpringPanel.target = DefaultSpringTargetPosition + Vector3.up * AllSlotsPackageGrid.cellHeight;
                }
                else
                {
                    SlotsSpringPanel.target = DefaultSpringTargetPosition + Vector3.left * AllSlotsPackageGrid.cellWidth;
                }
                SlotsSpringPanel.enabled = true;
				SlotsSpringPanel.onFinished = () =>
				{
					SlotsSpringPanel.strength = 50;
					SlotsSpringPanel.target = DefaultSpringTargetPosition;
					SlotsSpringPanel.enabled = true;
					SlotsSpringPanel.onFinished = () =>
					{
						SlotsSpringPanel.enabled = false;
					};
				};
			}
			else
			{
				SlotsSpringPanel.strength = 50;
                if (this.DefaultSpringDirection == SprintDirection.Vectical)
                {
                    // e.g. slot 2 when vertical gives target = default + up * 2 * cellHeight.
                    SlotsSpringPanel.target = DefaultSpringTargetPosition + Vector3.up * AllSlotsPackageGrid.cellHeight * (float)slotNum;
                }
                else
                {
                    SlotsSpringPanel.target = DefaultSpringTargetPosition + Vector3.left * AllSlotsPackageGrid.cellWidth * (float)slotNum;
                }
                SlotsSpringPanel.enabled = true;
				// The first arrival only installs the disabling handler, so the panel stays
				// enabled until it finishes a second time.
				SlotsSpringPanel.onFinished = () =>
				{
					SlotsSpringPanel.onFinished = () =>
					{
						SlotsSpringPanel.enabled = false;
					};
				};
			}
		}
    }
}
