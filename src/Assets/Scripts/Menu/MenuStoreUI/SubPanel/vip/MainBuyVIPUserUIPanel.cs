/*
 * Shows a pager of VIP level descriptions with left and right arrows. Init opens Core, resets the
 * page index to 0, shows only the right arrow, and starts the minimized view and the connecting
 * indicator. It then builds one empty description entry per level up to the profile's MaxVIPLevel.
 * The arrow handlers keep the index and arrow visibility in step with the description view, which
 * reports where the pages end.
 */
using System.Collections.Generic;
using Assets.Scripts.Menu.Common;
using UnityEngine;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel.vip
{
    /// <summary>
    /// 购买VIP用户面板
    /// </summary>
    internal class MainBuyVIPUserUIPanel : UIBaseControl
    {
        public GameObject LeftButton;
        public GameObject RightButton;
        /// <summary>
        /// Current page index; it is unsigned, so OnClickLeft returns at 0 before decrementing.
        /// </summary>
        private uint _currentSprintSlot;
        public GameObject Core;//核心每次打开就是SetActive一下
        public VIPMinimizedUI Minimized;
        public VIPMinimizedDescriptionUI MinimizedDescription;

        /// <summary>
        /// 创建的时候总会自动调用这个方法
        /// </summary>
        public override void OnCreate()
        {
            gameObject.SetActive(true);
            Core.SetActive(false);
        }

        /// <summary>
        /// 显示出面板上UI的缺省状态 不需要设置值的那种 
        /// </summary>
        public override void Init()
        {
            Show();

            //每切页这个值初始为0
            _currentSprintSlot = 0;

            LeftButton.SetActive(false);
            RightButton.SetActive(true);

            Minimized.Init();

            MenuConnecting.ins.Show();

            InnerShow();
        }

        /// <summary>
        /// 内部的显示VIP面板的逻辑
        /// </summary>
        private void InnerShow()
        {
            var listData = new List<VIPMinimizedDescriptionUISlotData>();

            var maxVipLevel = PlayerInfoManager.ins.LocalPlayer.profile.MaxVIPLevel;

            // A MaxVIPLevel of 0 or less leaves the list empty.
            for (var i = 0; i < maxVipLevel; i++)
            {
                listData.Add(new VIPMinimizedDescriptionUISlotData());
            }

            //从第0级开始
            MinimizedDescription.Init(listData, 0);
        }

        private void OnClickLeft()
        {
            //有下限的的指针

            if (_currentSprintSlot == 0)
            {
                //扼杀在摇篮里面

                return;
            }

            // Moving from page 1 lands on page 0, so the left arrow hides; from page 2 or higher
            // both arrows stay visible.
            if (_currentSprintSlot == 1)
            {
                LeftButton.SetActive(false);
                RightButton.SetActive(true);
            }
            else
            {
                LeftButton.SetActive(true);
                RightButton.SetActive(true);
            }

            // -1设置更直观
            MinimizedDescription.SpringToSlot(--_currentSprintSlot);
        }

        private void OnClickRight()
        {
            //有上限的的指针

            if (MinimizedDescription.IsReachSpringEnd(_currentSprintSlot))
            {
                //如果是已经到达最大的可飞行距离了

                return;
            }

            // The end is tested at the next index, so the right arrow hides on the move that
            // reaches the last page.
            if (MinimizedDescription.IsReachSpringEnd(_currentSprintSlot + 1))
            {
                LeftButton.SetActive(true);
                RightButton.SetActive(false);
            }
            else
            {
                LeftButton.SetActive(true);
                RightButton.SetActive(true);
            }

            // +1设置更直观
            MinimizedDescription.SpringToSlot(++_currentSprintSlot);
        }

        /// <summary>
        /// 当打开这个UI的时候执行
        /// </summary>
        public override void Show()
        {
            Core.SetActive(true);
        }

        /// <summary>
        /// 进行刷新的时候执行
        /// </summary>
        public override void Refresh()
        {
        }

        /// <summary>
        /// 只有关闭整个场景的时候才会触发这个方法
        /// </summary>
        public override void Close()
        {
            // Close shuts both sub-views and Init rebuilds them, so reopening the page starts
            // again at level 0.
            Minimized.Close();
            MinimizedDescription.Close();

            Core.SetActive(false);
        }
    }
}
