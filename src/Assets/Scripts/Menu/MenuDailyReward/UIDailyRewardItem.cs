/*
 * One reward-day cell in the daily reward panel, with four state views; Init activates the view
 * that matches the cell's entry and disables the other three. Init reads the reward ID, VIP
 * requirement, multiplier and cost for its day from the reward config table by index. Each state
 * view looks the reward up in the index table, sets its icon, and shows either an item overlay
 * with name and count or a maid overlay with rarity stars and count. The claim buttons lead to
 * RetriveServerReward, which warns players below the VIP requirement and may send them to the VIP
 * store before requesting the claim. On success the cell turns Claimed and the controller's state
 * advances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Linq;
using System.Globalization;

namespace Assets.Scripts.Menu.MenuDailyReward
{
public class UIDailyRewardItem : MonoBehaviour
{
    /// <summary>
    /// Sent to the server as nType: 0 for a normal claim and 1 for a retroactive claim.
    /// </summary>
    public enum RetriveServerRewardType
    {
        NormalClaim = 0,
        RetroactiveClaim
    }

    /// <summary>
    /// Base for view parts that are shown or hidden by toggling one root object.
    /// </summary>
    public abstract class AbstractBaseUIControl
    {
        public GameObject RootElement;

        public virtual void Activate()
        {
            RootElement.SetActive(true);
        }
        public virtual void Disable()
        {
            RootElement.SetActive(false);
        }
    }

    public abstract class AbstractBaseStateUIControl : AbstractBaseUIControl
    {
        public ItemOverlay ItemOverlayUI;
        public MaidOverlay MaidOverlayUI;
        public UITexture RewardIcon;

        /// <summary>
        /// Stops at the first index-table row whose ID matches. If no row matches, only the root is
        /// activated and the icon and overlays are not touched.
        /// </summary>
        public virtual void Activate(int rewardID)
        {
            var hasFindIt = false;
            foreach (DailyLoginRewardIndexConfigure dailyLoginRewardIndexConfigure in StaticConfigure.ins.dailyLoginRewardIndexTable)
            {
                if(dailyLoginRewardIndexConfigure.ID == rewardID)
                {
                    // Builds the reward from the row's first reward slot only.
                    var reward = new CKReward
                    {
                        type = dailyLoginRewardIndexConfigure.Reward0Type,
                        id = dailyLoginRewardIndexConfigure.RewardItem0Id,
                        count = dailyLoginRewardIndexConfigure.Reward0Value,
                    };
                    reward.SetTexture(RewardIcon, 0.8f);
                    if (reward.Type == CKReward.E_Type.Item)
                    {
                        MaidOverlayUI.Disable();
                        ItemOverlayUI.Activate(reward.Name, reward.count);
                        // An item that is missing from the item table hides the icon but keeps its
                        // name and count overlay.
                        if(StaticConfigure.ins.items.Any(itemConfigure => itemConfigure.ItemId == reward.id))
                        {
                            hasFindIt = true;
                        }
                        if(!hasFindIt)
                        {
                            RewardIcon.gameObject.SetActive(false);
                        }
                    }
                    else if (reward.Type == CKReward.E_Type.Maid)
                    {
                        ItemOverlayUI.Disable();
                        // The maid's rarity sets the star count. If no maid matches, the icon and
                        // the maid overlay are hidden.
                        foreach (var maidConfigure in StaticConfigure.ins.maids)
                        {
                            if(maidConfigure.id == reward.id)
                            {
                                MaidOverlayUI.Activate(maidConfigure.rarity, reward.count);
                                hasFindIt = true;
                                break;
                            }
                        }
                        if(!hasFindIt)
                        {
                            RewardIcon.gameObject.SetActive(false);
                            MaidOverlayUI.Disable();
                        }
                    }
                    else
                    {
                        // Other reward types use the item overlay without any table lookup.
                        MaidOverlayUI.Disable();
                        ItemOverlayUI.Activate(reward.Name, reward.count);
                    }
                    break;
                }
            }
            RootElement.SetActive(true);
        }

        
    }

    [Serializable]
    public class AvailableUIControl : AbstractBaseStateUIControl
    {
        public VIPElementControl VipElement;

        /// <summary>
        /// The VIP badge shows only when the day's VIP requirement is above 0.
        /// NotActivatedUIControl and RetroactiveUIControl follow the same rule.
        /// </summary>
        public void Activate(int vipLevel, int rewardID)
        {
            if (vipLevel > 0)
            {
                VipElement.Activate(vipLevel);
            }
            else
            {
                VipElement.Disable();
            }

            base.Activate(rewardID);
        }
    }
    [Serializable]
    public class NotActivatedUIControl : AbstractBaseStateUIControl
    {
        public VIPElementControl VipElement;

        public void Activate(int vipLevel, int rewardID)
        {
            if (vipLevel > 0)
            {
                VipElement.Activate(vipLevel);
            }
            else
            {
                VipElement.Disable();
            }

            base.Activate(rewardID);
        }
    }

    /// <summary>
    /// The claimed view shows only the reward, with no VIP badge.
    /// </summary>
    [Serializable]
    public class ClaimedUIControl : AbstractBaseStateUIControl
    {
    }

    [Serializable]
    public class RetroactiveUIControl : AbstractBaseStateUIControl
    {
        public VIPElementControl VipElement;
        public void Activate(int vipLevel, int rewardID)
        {
            if (vipLevel > 0)
            {
                VipElement.Activate(vipLevel);
            }
            else
            {
                VipElement.Disable();
            }

            base.Activate(rewardID);
        }
    }

    [Serializable]
    public class VIPElementControl : AbstractBaseUIControl
    {
        public UILabel Content;
        public UISprite ContentBackground;
        public void Activate(int vipLevel)
        {
            Content.text = string.Format(Localization.instance.Get("MainDailyRewardPanel_VIPDouble"), vipLevel);
            // The sprite suffix comes from the VIP level: (level+1)/2 below 10, otherwise 5. For
            // example, level 1 gives 1, level 4 gives 2, level 9 gives 5 and level 12 gives 5.
            ContentBackground.spriteName = "menu_dailyreward_item_vip_hint_" + (vipLevel >= 10 ? 5 : (vipLevel + 1) / 2);
            base.Activate();
        }
    }

    [Serializable]
    public class ItemOverlay : AbstractBaseUIControl
    {
        public UILabel Count;
        public UISprite CountBackgroundSprite;
        public UILabel Name;
        public void Activate(string name, int rewardCount)
        {
            Name.text = Localization.instance.Get(name);
            Count.text = rewardCount.ToString(CultureInfo.InvariantCulture);
            // Widens the count background by digit count, width = (digits-1)*10 + 27. For example,
            // 150 has three digits and gives 47.
            CountBackgroundSprite.transform.localScale = new Vector3((rewardCount.ToString(CultureInfo.InvariantCulture).Length - 1) * MaidOverlay.DefaultOneNumberGap + MaidOverlay.DefaultNumberWidth, CountBackgroundSprite.transform.localScale.y, CountBackgroundSprite.transform.localScale.z);
            base.Activate();
        }
    }

    [Serializable]
    public class MaidOverlay : AbstractBaseUIControl
    {
        /// <summary>
        /// Layout constants for the overlays; ItemOverlay also uses the two number constants.
        /// </summary>
        public const float DefaultOneNumberGap = 10f;
        public const float DefaultNumberWidth = 27f;
        public UILabel Count;
        public UISprite CountBackgroundSprite;

        public const float DefaultStarGap = 15f;
        public const float DefaultStarXPostion = 0f;
        public List<GameObject> OverlayStarList = new List<GameObject>();
        public void Activate(int starLevel, int rewardCount)
        {
            // A rarity of 0 or less hides all stars and returns before the count label and the
            // root are set.
            if(starLevel <= 0)
            {
                foreach (var overlayStar in OverlayStarList)
                {
                    overlayStar.SetActive(false);
                }
                return;
            }
            for (int overlayStarIndex = 0, totalCount = OverlayStarList.Count; overlayStarIndex < totalCount; overlayStarIndex++)
            {
                if(overlayStarIndex < starLevel)
                {
                    // Centres starLevel stars around x 0 with a gap of 15, so 3 stars sit at -15,
                    // 0 and 15. Y and Z come from the first star. Stars beyond the list's length
                    // are not shown.
                    OverlayStarList[overlayStarIndex].transform.localPosition = new Vector3(DefaultStarXPostion + (DefaultStarGap * (starLevel - 1) / -2f + overlayStarIndex * DefaultStarGap), OverlayStarList[0].transform.localPosition.y, OverlayStarList[0].transform.localPosition.z);
                    OverlayStarList[overlayStarIndex].SetActive(true);
                    continue;
                }
                OverlayStarList[overlayStarIndex].SetActive(false);
            }



            Count.text = rewardCount.ToString(CultureInfo.InvariantCulture);
            // Same width rule as ItemOverlay.
            CountBackgroundSprite.transform.localScale = new Vector3((rewardCount.ToString(CultureInfo.InvariantCulture).Length - 1) * DefaultOneNumberGap + DefaultNumberWidth, CountBackgroundSprite.transform.localScale.y, CountBackgroundSprite.transform.localScale.z);
            base.Activate();
        }
    }


    public static readonly Vector3 DefaultRewardIconScale = new Vector3(80f, 80f, 1f);

    public static readonly Vector3 DefaultRewardIconPosition = Vector3.zero;

    public AvailableUIControl StateOfAvailableUIControl;

    public ClaimedUIControl StateOfClaimedUIControll;

    public NotActivatedUIControl StateOfNotActivatedUIControl;

    public RetroactiveUIControl StateOfRetroactiveUIControl;

    /// <summary>
    /// Global day index, equal to the slot index times the cells per slot plus the position in the
    /// slot.
    /// </summary>
    public int CurrentIndex { get; private set; }

    public InnerSlotItemData CurrentInnerSlotItemData { get; private set; }

    public int VipLevelForCurrentDailyReward { get; private set; }

    public float VIPBonusMultiplier { get; private set; }

    public int RewardID { get; private set; }

    public int CurrencyCost { get; private set; }

    /// <summary>
    /// itemIndex indexes the config table directly, so it must be below the table's length.
    /// </summary>
    public void Init(int itemIndex, InnerSlotItemData itemData)
    {
        CurrentIndex = itemIndex;
        CurrentInnerSlotItemData = itemData;

        RewardID = StaticConfigure.ins.dailyLoginRewardConfigure[itemIndex].RewardID;
        VipLevelForCurrentDailyReward = StaticConfigure.ins.dailyLoginRewardConfigure[itemIndex].VIPBonusRequireLv;
        VIPBonusMultiplier = StaticConfigure.ins.dailyLoginRewardConfigure[itemIndex].VIPBonusMultiplier;
        CurrencyCost = StaticConfigure.ins.dailyLoginRewardConfigure[itemIndex].CurrencyCost;
        if (itemData == InnerSlotItemData.Available)
        {
            StateOfAvailableUIControl.Activate(VipLevelForCurrentDailyReward, RewardID);
            StateOfClaimedUIControll.Disable();
            StateOfNotActivatedUIControl.Disable();
            StateOfRetroactiveUIControl.Disable();
        }
        else if (itemData == InnerSlotItemData.NotActivated)
        {
            StateOfAvailableUIControl.Disable();
            StateOfClaimedUIControll.Disable();
            StateOfNotActivatedUIControl.Activate(VipLevelForCurrentDailyReward, RewardID);
            StateOfRetroactiveUIControl.Disable();
        }
        else if (itemData == InnerSlotItemData.Claimed)
        {
            StateOfAvailableUIControl.Disable();
            StateOfClaimedUIControll.Activate(RewardID);
            StateOfNotActivatedUIControl.Disable();
            StateOfRetroactiveUIControl.Disable();
        }
        else if (itemData == InnerSlotItemData.Retroactive)
        {
            StateOfAvailableUIControl.Disable();
            StateOfClaimedUIControll.Disable();
            StateOfNotActivatedUIControl.Disable();
            StateOfRetroactiveUIControl.Activate(VipLevelForCurrentDailyReward, RewardID);
        }
        // The cell's GameObject is activated in every case, including when itemData matches none
        // of the four states.
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void OnClickClaimItemAtAvailableState()
    {
        RetriveServerReward(RetriveServerRewardType.NormalClaim);
    }

    /// <summary>
    /// While today's normal claim is still open, the retroactive claim is refused with a hint, so
    /// the normal claim has to be taken first.
    /// </summary>
    public void OnClickClaimItemAtRetroactiveState()
    {
        if (Singleton<MenuDailyReward>.ins.MenuCtrl.CurrentDayLoginState ==
            UIDailyRewardController.EveryDayLoginState.HaveTwoClaims)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MainDailyRewardPanel_RetroactiveAfterAvailable"),
               string.Empty, UIWidget.Pivot.Center, null);
        }
        else
        {
            string hintContent = string.Empty;
            // The cost shown comes from the last config row whose RewardID matches this cell's. If
            // no row matches, the hint stays empty.
            foreach (DailyLoginRewardConfigure columnItem in StaticConfigure.ins.dailyLoginRewardConfigure)
            {
                if (columnItem.RewardID == RewardID)
                {
                    hintContent = string.Format(Localization.instance.Get("MainDailyRewardPanel_RetroactiveWillCostMoney"), columnItem.CurrencyCost);
                }
            }
            // Only a confirmed dialog sends the retroactive claim.
            Action<bool> confirmAction = (buttonConformed =>
            {
                if(buttonConformed)
                {
                    RetriveServerReward(RetriveServerRewardType.RetroactiveClaim);
                }
            });
            Singleton<MenuMessageBox>.ins.Show(hintContent, string.Empty, confirmAction, UIWidget.Pivot.Center);
        }
    }

    private void RetriveServerReward(RetriveServerRewardType rewardType)
    {
        // The hint shows the required VIP level and the bonus multiplier.
        string hintContent = string.Format(Localization.instance.Get("MainDailyRewardPanel_HintBuyVIP"), VipLevelForCurrentDailyReward, VIPBonusMultiplier);
        // Below the required VIP level, the player chooses between the VIP store and claiming
        // anyway. At or above it, the claim is sent directly.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv < VipLevelForCurrentDailyReward)
        {
            Singleton<MenuMessageBox>.ins.Show(hintContent, string.Empty, (buttonConfirmed) =>
            {
                if (buttonConfirmed)
                {
                    // Unloads this menu first and reopens it from the store's close callback,
                    // which requests the reward list from the server again.
                    Singleton<MenuDailyReward>.ins.Unload();
                    Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyVIP,
                        () =>
                        {
                            Singleton<MenuDailyReward>.ins.Show();
                        });
                }
                else
                {
                    // Declining the store asks again, and only a second confirmation sends the
                    // claim.
                    Singleton<MenuMessageBox>.ins.Show(
                        Localization.instance.Get("MainDailyRewardPanel_AbandonRechargeVIP"),
                        string.Empty,
                        (buttonConfirmedAgain) =>
                        {
                            if (buttonConfirmedAgain)
                            {

                                Singleton<MenuConnecting>.ins.Show();
                                MonoSingleton<WWWConnect>.ins.Request("area.achieveHandler.getMonthLoginReward",
                                    new SimpleJson.JsonObject
                                    {
                                        {"nType", rewardType == RetriveServerRewardType.NormalClaim ? 0 : 1 }
                                    }, E_SignalType.OnClaimDailyReward, CallBackOfOnClaimItem);
                            }
                        }, UIWidget.Pivot.Center);
                }
            }, UIWidget.Pivot.Center);
            return;
        }
        Singleton<MenuConnecting>.ins.Show();
        MonoSingleton<WWWConnect>.ins.Request("area.achieveHandler.getMonthLoginReward",
            new SimpleJson.JsonObject
                            {
                                {"nType", rewardType == RetriveServerRewardType.NormalClaim ? 0 : 1 }
                            }, E_SignalType.OnClaimDailyReward, CallBackOfOnClaimItem);
    }

    private void CallBackOfOnClaimItem(SimpleJson.JsonObject response)
    {
        // Hides the connecting overlay before checking for errors.
        Singleton<MenuConnecting>.ins.Hide();
        // If the standard error handler returns true, the cell and the state stay unchanged.
        if (ErrorCodeExtension.StandardErrorHandler(response))
        {
            return;
        }
        // Marks only this cell Claimed; the controller then advances the count and state and
        // refreshes the title.
        Init(CurrentIndex, InnerSlotItemData.Claimed);
        Singleton<MenuDailyReward>.ins.MenuCtrl.Inscrease();
        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MainDailyRewardPanel_FinishClaimAReward"),
               string.Empty, UIWidget.Pivot.Center, null);
    }
}
}
