/*
 * Shows one achievement entry in the achievement menu. Init copies the first data entry into the
 * Current* properties and starts the InnnerInit coroutine. InnnerInit looks up the static
 * achievement configuration, builds the localized title, description and reward text, and fills
 * the icon and labels. On a later frame it chooses one of three ItemTrigger layouts (label only,
 * button only, or label plus button) and a background tint from the achievement state. The
 * function names handed to the buttons match the public Goto_ methods and OnClaimAchievement; the
 * latter asks the server for the reward and reloads the achievement menu on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System; //require to use "Serializable"
using System.Linq;
using Assets.Scripts.FSM;
using Assets.Scripts.Menu.Common;

namespace Assets.Scripts.Menu.MenuAchievement.SubPanel
{

	/// <summary>
	/// Each slot holds exactly one achievement, because DefaultItemNumberInASlot is 1. The generic
	/// base supplies Init with the slot index and the data list.
	/// </summary>
	internal class UIAchievementSlot : DragSlotItemBaseControl<AchievementDragSlotData>
	{
	    #region property

		/// <summary>
		/// Tinted by SetBackgroundColor on every state branch of InnnerInit except unknown states,
		/// which leave the previous color.
		/// </summary>
		public UISprite Background;

		public UITexture IconSprite;

		public UILabel LabelDescription;
		public UILabel LabelRewardDescrtion;
		public UILabel LabelTitle;

		/// <summary>
		/// Groups the three mutually exclusive trigger layouts. Each ItemTrigger.Set overload shows
		/// one layout and hides the other two.
		/// </summary>
		public ItemTrigger TiggerElement;
		
        /// <summary>
        /// RGBA tints chosen per state: Ready for claimable, Inprocess for accumulative
        /// not-yet-done, NotYet for other not-yet-done, and Claimed for completed. Claimed has
        /// alpha 143 of 255, so it draws partly transparent.
        /// </summary>
        static readonly Color32 ReadyBackgroundColor = new Color32(0, 255, 160, 255);
        static readonly Color32 NotYetBackgroundColor = new Color32(0, 255, 255, 255);
        static readonly Color32 InprocessBackgroundColor = new Color32(0, 233, 255, 255);
        static readonly Color32 ClaimedBackgroundColor = new Color32(66, 172, 202, 143);

        /// <summary>
        /// Fixes the copy loop in Init to a single pass over index 0, so the data list must hold at
        /// least one entry.
        /// </summary>
        public override int DefaultItemNumberInASlot { get { return 1; } }
	    /// <summary>
	    /// CurrentDefaultThreshold and CurrentCategoryIsAccumulative are written only in
	    /// InnnerInit, and only when a matching configuration row is found. Otherwise they keep
	    /// their earlier values, which are 0 and false on a fresh slot.
	    /// </summary>
	    public int CurrentProcess { get; private set; }
        public AchievementDragSlotData.State CurrentState { get; private set; }
        public AchievementDragSlotData.GotoActionType GotoAction { get; private set; }
        public int CurrentID { get; private set; }
        public int CurrentCategory { get; private set; }
        public bool CurrentCategoryIsAccumulative { get; private set; }
        public int CurrentDefaultThreshold { get; private set; }
	    #endregion

		/// <summary>
		/// Base initialisation runs first, then the slot copies its data. Display work is then
		/// deferred to a coroutine. Unity can start a coroutine only while the game object is
		/// active.
		/// </summary>
		public override void Init(int slotIndex ,List<AchievementDragSlotData> rewardDataList)
		{
			base.Init(slotIndex , rewardDataList);

			// With one item per slot this reads only rewardDataList[0]. If the count were larger,
			// each pass would overwrite the properties, so the last entry would win.
			for (int i = 0; i < DefaultItemNumberInASlot; i++)
			{
				CurrentProcess = rewardDataList[i].CurrentProcess;
                CurrentState = rewardDataList[i].DataState;
                CurrentID = rewardDataList[i].ID;
                GotoAction = rewardDataList[i].GotoAction;
                CurrentCategory = rewardDataList[i].Category;
			}
			
			StartCoroutine(InnnerInit())	;
		}



        /// <summary>
        /// All strings are resolved synchronously before the first yield. The labels and icon are
        /// applied one frame later, and the trigger layout and tint one frame after that.
        /// </summary>
        IEnumerator InnnerInit()
        {
            //set the icon, title and the descrition.
            var title = Localization.instance.Get(string.Format("Achievement_TYPE_TITLE_{0}", CurrentCategory));
            var description = Localization.instance.Get(string.Format("Achievement_TYPE_DESCRIPTION_{0}", CurrentCategory));
            var rewardDescription = Localization.instance.Get(string.Format("Achievement_TYPE_REWARDDESCRIPTION_EXT_{0}", CurrentCategory));
            var iconName = string.Empty;

            // For a negative category the configuration row is matched by CategoryType against the
            // absolute value, so -3 matches CategoryType 3. The threshold is forced to 0, and the
            // title, description and reward text are left exactly as localized.
            if (CurrentCategory < 0) //hard-code part for CurrentCategory < 0
            {
                var tmpConfigure = StaticConfigure.ins.achievementConfigure.FirstOrDefault(configure => configure.CategoryType == Mathf.Abs(CurrentCategory));
                if (tmpConfigure != null)
                {
                    iconName = tmpConfigure.Icon;
                    CurrentDefaultThreshold = 0;
                    CurrentCategoryIsAccumulative = tmpConfigure.Accumulative != 0;
                }
            }
            else
            {
                //CurrentCategory >= 0
                var tmpConfigure = StaticConfigure.ins.achievementConfigure.FirstOrDefault(configure => configure.ID == Mathf.Abs(CurrentID));

                //The part to show threshold on subtitle, and the reward description.
                if (tmpConfigure != null)
                {
                    iconName = tmpConfigure.Icon;
                    CurrentDefaultThreshold = tmpConfigure.Parameter1;
                    CurrentCategoryIsAccumulative = tmpConfigure.Accumulative != 0;

                    // a local variable to handle title
                    if (title.Contains("{2}"))
                    {
                        title = Localization.instance.Get(string.Format(title, tmpConfigure.Parameter1, tmpConfigure.Parameter2, tmpConfigure.Parameter3));
                    }
                    else if (title.Contains("{1}"))
                    {
                        title = Localization.instance.Get(string.Format(title, tmpConfigure.Parameter1, tmpConfigure.Parameter2));
                    }
                    else if (title.Contains("{0}"))
                    {
                        title = Localization.instance.Get(string.Format(title, tmpConfigure.Parameter1));
                    }

                    // a local variable to handle description
                    if (description.Contains("{2}"))
                    {
                        description = Localization.instance.Get(string.Format(description, tmpConfigure.Parameter1, tmpConfigure.Parameter2, tmpConfigure.Parameter3));
                    }
                    else if (description.Contains("{1}"))
                    {
                        description = Localization.instance.Get(string.Format(description, tmpConfigure.Parameter1, tmpConfigure.Parameter2));
                    }
                    else if (description.Contains("{0}"))
                    {
                        description = Localization.instance.Get(string.Format(description, tmpConfigure.Parameter1));
                    }


                    // a local variable to handle reward description
                    if (string.IsNullOrEmpty(rewardDescription.Trim()))
                    {
                        // The common prefix is assigned before the search, so if no reward row
                        // matches, the description ends up as just the prefix.
                        rewardDescription = Localization.instance.Get("Achievement_REWARD_COMMON_DESCRIPTION");
                        // Scans for the first row whose ID equals the achievement's RewardID. The
                        // break at the end of the body stops after that row, so later rows with
                        // the same ID are ignored.
                        foreach (var rewardIdConfigure in StaticConfigure.ins.achievementRewardIndexConfigure)
                        {
                            if (rewardIdConfigure.ID != tmpConfigure.RewardID)
                            {
                                continue;
                            }

                            // Records whether reward slot 0 produced text. Slots 1 and 2 prepend
                            // ", " only when it is true; they never set it themselves.
                            var isBreak = false;

                            //Reward0
                            if (rewardIdConfigure.Reward0Type == 1)
                            {
                                isBreak = true;
                                var reward1AchievementRewardIndexConfigure = rewardIdConfigure;
                                var itemConfigure0 = StaticConfigure.ins.items.Find(x => x.ItemId == reward1AchievementRewardIndexConfigure.RewardItem0Id);
                                var outputItem0String = Localization.instance.Get(itemConfigure0.ItemName);
                                outputItem0String = outputItem0String + "x" + rewardIdConfigure.Reward0Value;
                                // Rebuilds the text from the prefix, so reward 0 always follows
                                // the prefix directly. For example, an item named "Gem" with
                                // Reward0Value 50 gives prefix + "Gemx50".
                                rewardDescription = Localization.instance.Get("Achievement_REWARD_COMMON_DESCRIPTION") + outputItem0String;
                            }
                            else if (rewardIdConfigure.Reward0Type == 2)
                            {
                                //Maid here
                                isBreak = true;
                                var reward2AchievementRewardIndexConfigure = rewardIdConfigure;
                                var maidConfigure0 = StaticConfigure.ins.maids.Find(x => x.id == reward2AchievementRewardIndexConfigure.RewardItem0Id);
                                var outputMaid0String = Localization.instance.Get(maidConfigure0.name);
                                outputMaid0String = outputMaid0String + "x" + rewardIdConfigure.Reward0Value;
                                rewardDescription = Localization.instance.Get("Achievement_REWARD_COMMON_DESCRIPTION") + outputMaid0String;
                            }
                            else if (rewardIdConfigure.Reward0Type != 0)
                            {
                                //hardcode part
                                isBreak = true;
                                var outputHardcodeString = Localization.instance.Get(string.Format("Achievement_HARDCODE_REWARDID_{0}", rewardIdConfigure.Reward0Type));
                                outputHardcodeString = outputHardcodeString + "x" + rewardIdConfigure.Reward0Value;
                                rewardDescription = Localization.instance.Get("Achievement_REWARD_COMMON_DESCRIPTION") + outputHardcodeString;
                            }
                            //Reward1
                            if (rewardIdConfigure.Reward1Type == 1)
                            {
                                if (isBreak)
                                {
                                    rewardDescription = rewardDescription + ", ";
                                }
                                var reward1AchievementRewardIndexConfigure = rewardIdConfigure;
                                var itemConfigure1 = StaticConfigure.ins.items.Find(x => x.ItemId == reward1AchievementRewardIndexConfigure.RewardItem1Id);
                                var outputItem1String = Localization.instance.Get(itemConfigure1.ItemName);
                                outputItem1String = outputItem1String + "x" + rewardIdConfigure.Reward1Value;
                                rewardDescription = rewardDescription + outputItem1String;
                            }
                            else if (rewardIdConfigure.Reward1Type == 2)
                            {
                                if (isBreak)
                                {
                                    rewardDescription = rewardDescription + ", ";
                                }
                                //Maid  here
                                var reward2AchievementRewardIndexConfigure = rewardIdConfigure;
                                var maidConfigure1 = StaticConfigure.ins.maids.Find(x => x.id == reward2AchievementRewardIndexConfigure.RewardItem1Id);
                                var outputMaid1String = Localization.instance.Get(maidConfigure1.name);
                                outputMaid1String = outputMaid1String + "x" + rewardIdConfigure.Reward1Value;
                                rewardDescription = rewardDescription + outputMaid1String;
                            }
                            else if (rewardIdConfigure.Reward1Type != 0)
                            {
                                //hardcode  here
                                if (isBreak)
                                {
                                    rewardDescription = rewardDescription + ", ";
                                }
                                var outputHardcodeString = Localization.instance.Get(string.Format("Achievement_HARDCODE_REWARDID_{0}", rewardIdConfigure.Reward1Type));
                                outputHardcodeString = outputHardcodeString + "x" + rewardIdConfigure.Reward1Value;
                                rewardDescription = rewardDescription + outputHardcodeString;
                            }

                            //Reward2
                            if (rewardIdConfigure.Reward2Type == 1)
                            {
                                if (isBreak)
                                {
                                    rewardDescription = rewardDescription + ", ";
                                }
                                var reward1AchievementRewardIndexConfigure = rewardIdConfigure;
                                var itemConfigure2 = StaticConfigure.ins.items.Find(x => x.ItemId == reward1AchievementRewardIndexConfigure.RewardItem2Id);
                                var outputItem2String = Localization.instance.Get(itemConfigure2.ItemName);
                                outputItem2String = outputItem2String + "x" + rewardIdConfigure.Reward2Value;
                                rewardDescription = rewardDescription + outputItem2String;
                            }
                            else if (rewardIdConfigure.Reward2Type == 2)
                            {
                                if (isBreak)
                                {
                                    rewardDescription = rewardDescription + ", ";
                                }
                                //Maid  here
                                var reward2AchievementRewardIndexConfigure = rewardIdConfigure;
                                var maidConfigure2 = StaticConfigure.ins.maids.Find(x => x.id == reward2AchievementRewardIndexConfigure.RewardItem2Id);
                                var outputMaid2String = Localization.instance.Get(maidConfigure2.name);
                                outputMaid2String = outputMaid2String + "x" + rewardIdConfigure.Reward2Value;
                                rewardDescription = rewardDescription + outputMaid2String;
                            }
                            else if (rewardIdConfigure.Reward2Type != 0)
                            {
                                //hardcode  here
                                if (isBreak)
                                {
                                    rewardDescription = rewardDescription + ", ";
                                }
                                var outputHardcodeString = Localization.instance.Get(string.Format("Achievement_HARDCODE_REWARDID_{0}", rewardIdConfigure.Reward2Type));
                                outputHardcodeString = outputHardcodeString + "x" + rewardIdConfigure.Reward2Value;
                                rewardDescription = rewardDescription + outputHardcodeString;
                            }

                            // Only the first matching reward row is processed.
                            break;
                        }
                    }
                }
            }
            //end

            yield return null;
            // Applied one frame after the strings were computed.
            SetMainUI(iconName, title, description, rewardDescription);

            yield return null;
            // Only NotAvailable, Available and Completed are handled. Any other state leaves the
            // trigger widgets and background as they were.
            if (CurrentState == AchievementDragSlotData.State.NotAvailable)
            {
                // Category 103 for a player without the monthly flag shows just a store button,
                // with no progress text. The background is still tinted at the end of this branch.
                if (CurrentCategory == 103 && !PlayerInfoManager.ins.LocalPlayer.profile.IsMonthlyPlayer)
                {
                    TiggerElement.Set("Achievement_BUTTONTITLE_A1_MONTHLY_STORE".ToLoc(), "Goto_A1_MONTHLY_STORE");
                }
                else
                {
                    // Accumulative achievements show progress as "current / threshold", for
                    // example "7 / 20". Others show the localized subtitle for their category. A
                    // negative category has threshold 0, so it would read "7 / 0".
                    var titleString = CurrentCategoryIsAccumulative
                        ? string.Format("{0} / {1}", CurrentProcess, CurrentDefaultThreshold)
                        : string.Format("Achievement_TYPE_SUBTITLE_{0}", CurrentCategory).ToLoc();
                    // Picks the method name wired to the button. A1 gets the store button caption,
                    // and every other listed action gets the generic "GOTO" caption. An unlisted
                    // action falls to the label-only layout with no button.
                    switch (GotoAction)
                    {
                        case AchievementDragSlotData.GotoActionType.A1_MONTHLY_STORE:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_A1_MONTHLY_STORE".ToLoc(), "Goto_A1_MONTHLY_STORE");
                            break;
                        case AchievementDragSlotData.GotoActionType.A2_PVE_MAP:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A2_PVE_MAP");
                            break;
                        case AchievementDragSlotData.GotoActionType.A3_MAID_SOULGIVE:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A3_MAID_SOULGIVE");
                            break;
                        case AchievementDragSlotData.GotoActionType.A4_MAID_SOULCOMBO:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A4_MAID_SOULCOMBO");
                            break;
                        case AchievementDragSlotData.GotoActionType.A5_PVP_CHIP:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A5_PVP_CHIP");
                            break;
                        case AchievementDragSlotData.GotoActionType.A6_PVP_HIGHLADDER:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A6_PVP_HIGHLADDER");
                            break;
                        case AchievementDragSlotData.GotoActionType.A7_GOCHA_ROYAL:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A7_GOCHA_ROYAL");
                            break;
                        case AchievementDragSlotData.GotoActionType.A8_PVE_SOCAILBOSS:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A8_PVE_SOCAILBOSS");
                            break;
                        case AchievementDragSlotData.GotoActionType.A9_PVE_CARRIAGE:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A9_PVE_CARRIAGE");
                            break;
                        case AchievementDragSlotData.GotoActionType.A10_PVE_TOWER:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A10_PVE_TOWER");
                            break;
                        case AchievementDragSlotData.GotoActionType.A11_ALCHEMY:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A11_ALCHEMY");
                            break;
                        case AchievementDragSlotData.GotoActionType.A12_PVE_MAP_EVENT:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A12_PVE_MAP_EVENT");
                            break;
                        case AchievementDragSlotData.GotoActionType.A13_MAID_SOULUPGRADE:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A13_MAID_SOULUPGRADE");
                            break;
                        case AchievementDragSlotData.GotoActionType.A14_GACHA:
                            TiggerElement.Set(titleString,
                                "Achievement_BUTTONTITLE_GOTO".ToLoc(), "Goto_A14_GACHA");
                            break;
                        default:
                            TiggerElement.Set(titleString);
                            break;
                    }
                }
                // Accumulative in-progress entries get the Inprocess tint; all other
                // not-yet-available entries get NotYet.
                SetBackgroundColor(CurrentCategoryIsAccumulative?InprocessBackgroundColor:NotYetBackgroundColor);
            }
            else if (CurrentState == AchievementDragSlotData.State.Available)
            {
                // A claimable achievement shows only a button, wired to OnClaimAchievement, with
                // no subtitle.
                TiggerElement.Set("Achievement_BUTTONTITLE_OK".ToLoc(), "OnClaimAchievement");
                SetBackgroundColor(ReadyBackgroundColor);
            }
            else if (CurrentState == AchievementDragSlotData.State.Completed)
            {

                // A completed entry shows only its category subtitle, with no button.
                TiggerElement.Set(string.Format("Achievement_TYPE_SUBTITLE_{0}", CurrentCategory).ToLoc());
                SetBackgroundColor(ClaimedBackgroundColor);
            }
        }

        /// <summary>
        /// The Goto_ methods are reached by name through the strings set on the buttons in
        /// InnnerInit, so renaming one requires changing its string there too. Each opens a menu by
        /// its string name, and some names carry an "@" suffix passed through unchanged.
        /// </summary>
        public void Goto_A1_MONTHLY_STORE()
        {
            MenuManager.OpenMenu("MenuStore@Monthly");
        }

        public void Goto_A2_PVE_MAP()
        {
            MenuManager.OpenMenu("MenuWorldMap");
        }

        public void Goto_A3_MAID_SOULGIVE()
        {
            MenuManager.OpenMenu("MenuMaidGive");
        }

        /// <summary>
        /// Opens the same menu as Goto_A3_MAID_SOULGIVE.
        /// </summary>
        public void Goto_A4_MAID_SOULCOMBO()
        {
            MenuManager.OpenMenu("MenuMaidGive");
        }

        public void Goto_A5_PVP_CHIP()
        {
            MenuManager.OpenMenu("MenuPVP");
        }

        public void Goto_A6_PVP_HIGHLADDER()
        {
            MenuManager.OpenMenu("MenuRanking@Ladder");
        }

        public void Goto_A7_GOCHA_ROYAL()
        {
            MenuManager.OpenMenu("MenuGacha");
        }

        public void Goto_A8_PVE_SOCAILBOSS()
        {
            MenuManager.OpenMenu("MenuAssistBoss");
        }

        public void Goto_A9_PVE_CARRIAGE()
        {
            MenuManager.OpenMenu("MenuCarriage");
        }

        public void Goto_A10_PVE_TOWER()
        {
            MenuManager.OpenMenu("MenuTower");
        }

        public void Goto_A11_ALCHEMY()
        {
            MenuManager.OpenMenu("MenuMetallurge");
        }

        public void Goto_A12_PVE_MAP_EVENT()
        {
            MenuManager.OpenMenu("MenuWorldMap@Activity");
        }

        public void Goto_A13_MAID_SOULUPGRADE()
        {
            MenuManager.OpenMenu("MenuMaidStrengthen");
        }

        /// <summary>
        /// Opens the same menu as Goto_A7_GOCHA_ROYAL.
        /// </summary>
        public void Goto_A14_GACHA()
        {
            MenuManager.OpenMenu("MenuGacha");
        }

        /// <summary>
        /// Shows the connecting overlay, then sends a reward request with nID set to CurrentID. The
        /// result arrives later in CallBackOfClaimAchievement.
        /// </summary>
        public void OnClaimAchievement()
        {
            Debug.LogWarning(">>>>>>OnClaimAchievement:" + CurrentID);

            Singleton<MenuConnecting>.ins.Show();
            MonoSingleton<WWWConnect>.ins.Request(
                "area.achieveHandler.getAchievementReward",
                new SimpleJson.JsonObject { { "nID", CurrentID } },
                E_SignalType.OnClaimAchievement,
                CallBackOfClaimAchievement);
        }

        /// <summary>
        /// The overlay is hidden before the error check, so it closes on both failure and success.
        /// StandardErrorHandler returning true ends the method, so no message or reload follows an
        /// error.
        /// </summary>
        private void CallBackOfClaimAchievement(SimpleJson.JsonObject response)
        {
            Singleton<MenuConnecting>.ins.Hide();

            if (ErrorCodeExtension.StandardErrorHandler(response))
            {
                return;
            }

            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("Achievement_CLAIMED"), string.Empty, UIWidget.Pivot.Center);

            // Reloads the whole achievement menu rather than updating this slot directly.
            Singleton<MenuAchievement>.ins.Reload();
        }

	    /// <summary>
	    /// Writes the icon texture and the three labels. Called once per InnnerInit, one frame
	    /// after the strings were resolved.
	    /// </summary>
	    private void SetMainUI(string iconName, string title, string description, string rewardDescription)
	    {
            UIItemIcon96.SetTexture(IconSprite, iconName);
            LabelTitle.text = title;
            LabelDescription.text = description;
            LabelRewardDescrtion.text = rewardDescription;
	    }

        private void SetBackgroundColor(Color32 color32)
        {
            Background.color = color32;
        }


        #region Inner Class for ItemTrigger

        /// <summary>
        /// Serializable so its nested widget references can be assigned in the Inspector. The three
        /// layouts are meant to be shown one at a time through the Set overloads.
        /// </summary>
        [Serializable]
        public class ItemTrigger
        {

            public MultiUI MultiButton;
            public PureUIButton PureButton;
            public PureUILabel PureLabel;

            [Serializable]
            public class MultiUI
            {
                public PureUIButton Button;
                public PureUILabel Label;
                public GameObject Main;

                /// <summary>
                /// Fills the inner label and button, which activate their own objects, and then
                /// activates the shared container.
                /// </summary>
                public void Enable(string title, string buttonLabel, string functionName)
                {
                    Label.Enable(title);
                    Button.Enable(buttonLabel, functionName);
                    Main.SetActive(true);
                }

                /// <summary>
                /// Hides only the container and leaves the inner label and button active flags
                /// unchanged.
                /// </summary>
                public void Disable()
                {
                    Main.SetActive(false);
                }
            }

            [Serializable]
            public class PureUIButton
            {
                public UILabel ButtonLabel;
                public UIButtonMessage ButtonTigger;
                public GameObject Main;

                /// <summary>
                /// The functionName becomes the message the UIButtonMessage sends on click. It must
                /// match one of the slot's public handler names.
                /// </summary>
                public void Enable(string title, string functionName)
                {
                    ButtonLabel.text = title;
                    ButtonTigger.functionName = functionName;
                    Main.SetActive(true);
                }

                public void Disable()
                {
                    Main.SetActive(false);
                }
            }


            [Serializable]
            public class PureUILabel
            {
                public UILabel Label;

                /// <summary>
                /// Visibility is controlled through the label's own game object.
                /// </summary>
                public void Enable(string title)
                {
                    Label.text = title;
                    Label.gameObject.SetActive(true);
                }

                public void Disable()
                {
                    Label.gameObject.SetActive(false);
                }
            }

            /// <summary>
            /// Label-only layout, used for completed entries and NotAvailable entries without a
            /// goto action.
            /// </summary>
            public void Set(string subTitle)
            {
                MultiButton.Disable();
                PureButton.Disable();
                PureLabel.Enable(subTitle);
            }

            /// <summary>
            /// Button-only layout, used for claiming and for the category-103 store shortcut.
            /// </summary>
            public void Set(string buttonTitle, string functionName)
            {
                MultiButton.Disable();
                PureLabel.Disable();
                PureButton.Enable(buttonTitle, functionName);
            }

            /// <summary>
            /// Combined layout: progress or subtitle text plus a goto button.
            /// </summary>
            public void Set(string subTitle, string buttonTitle, string functionName)
            {
                MultiButton.Enable(subTitle, buttonTitle, functionName);
                PureLabel.Disable();
                PureButton.Disable();
            }
        }

        #endregion
    }

}
