/*
 * Shows the end-of-mission result screen. The two Show overloads open the menu and pass either a
 * FinishEntity, for a completed mission, or nothing, for a failure, to
 * UIMenuMissionResult.Initialize. Initialize blocks input until the fade-in ends, switches the
 * complete and fail labels and titles, plays sounds, halves the background music volume and fills
 * the reward grid. OnHide fades to black, runs the stored finish callback once, unloads the menu
 * and restores the music volume.
 */
using UnityEngine;

public class MenuMissionResult : MenuBase<MenuMissionResult>
{
    public UIMenuMissionResult m_menuCtrl;

    public void Show(FinishEntity pFinish, System.Action onFinish)
    {
        // Show(true) has to come first, because Controller is read right after it to reach the UI
        // controller.
        Show(true);

        m_menuCtrl = Controller as UIMenuMissionResult;
        m_menuCtrl.Initialize(true, pFinish, onFinish);
    }

    public void Show(System.Action onFinish)
    {
        Show(true);

        m_menuCtrl = Controller as UIMenuMissionResult;

        // This overload always shows the fail layout and fills no rewards.
        m_menuCtrl.Initialize(false, null, onFinish);
    }
}

public class UIMenuMissionResult : MenuRootController
{
    public UIGrid _pGrid;

    public System.Action _pOnFinish;

    public UITexture _background;
    public UITexture m_texNPC;
    public UIAnimController m_animFadein;
    public Transform m_transLabelComplete;
    public Transform m_transLabelFail;
    public Transform m_transTitleComplete;
    public Transform m_transTitleFail;

    public void Initialize(bool isComplete, FinishEntity pFinish, System.Action onFinish)
    {
        // Input stays blocked until m_animFadein finishes and its callback, OpenInput, reopens it.
        MenuMissionResult.ins.BlockInput();
        m_transLabelComplete.gameObject.SetActive(isComplete);
        m_transLabelFail.gameObject.SetActive(!isComplete);
        m_transTitleComplete.gameObject.SetActive(isComplete);
        m_transTitleFail.gameObject.SetActive(!isComplete);
        m_animFadein.Play(MenuMissionResult.ins.OpenInput);

		if (isComplete)
		{
            // On completion the picture is the local player's career portrait; with no local
            // player the picture is hidden.
            if (PlayerInfoManager.ins.LocalPlayer != null)
            {
                m_texNPC.enabled = true;
                UIRolePhoto512.SetTexture(m_texNPC, PlayerInfoManager.ins.LocalPlayer.profile.career, NPCExpression.Common);
            }
            else
            {
                m_texNPC.enabled = false;
            }
            MonoSingleton<AudioManager>.ins.PlaySFX("SFX_MissionComplete", 0.8f);
		}
		else
		{
            MonoSingleton<AudioManager>.ins.PlaySFX("SFX_MissionFail", 0.8f);
            MonoSingleton<AudioManager>.ins.PlayVOX("Fira_08");
            m_texNPC.enabled = true;
            UINPCIcon512.SetTexture(m_texNPC, "npc_fira_2");
		}
		// Halved here and set back to 1.0 in OnHide.
		MonoSingleton<AudioManager>.ins.ScaleBGMVolume(0.5f);
		_pOnFinish = onFinish;

		if (pFinish != null)
        {
            int[] itemIds = pFinish.rewardsItem;
            int[] itemQuantities = pFinish.rewardsQuantity;
            Transform grid = _pGrid.transform;
            // Four extra children cover the at most four fixed rewards (gold, coin, friend points,
            // recipe), and each item entry gets one more; the grid is trimmed to the used count
            // afterwards.
            MonoUtil.SetChildCount(grid, null, itemIds.Length + 4);

            UIMissionReward rewardItem;
            // index counts the filled slots and also sets each entry's offset at 40 units per slot
            // along x, so the third filled slot gets (80, 0, 0).
            int index = 0;
            if (pFinish.reward_gold > 0)
            {
                rewardItem = grid.GetChild(index).GetComponent<UIMissionReward>();
                rewardItem.SetReward(5, pFinish.reward_gold, 0, Vector3.right * 40 * index);
                index++;
            }
            if (pFinish.reward_coin > 0)
            {
                rewardItem = grid.GetChild(index).GetComponent<UIMissionReward>();
                rewardItem.SetReward(1, pFinish.reward_coin, 0, Vector3.right * 40 * index);
                index++;
            }
            if (pFinish.reward_fp > 0)
            {
                rewardItem = grid.GetChild(index).GetComponent<UIMissionReward>();
                rewardItem.SetReward(3, pFinish.reward_fp, 0, Vector3.right * 40 * index);
                index++;
            }
            if (pFinish.reward_recipe > 0)
            {
                rewardItem = grid.GetChild(index).GetComponent<UIMissionReward>();
                rewardItem.SetReward(4, pFinish.reward_recipe, 0, Vector3.right * 40 * index);
                index++;
            }
            for (int i = 0; i < itemIds.Length; i++)
            {
                // rewardsType 1 maps to display type 2 (item) and 2 maps to display type 6 (maid);
                // any other positive value is skipped and uses no slot. rewardsType and
                // rewardsQuantity are read at the same i as rewardsItem.
                if (pFinish.rewardsType[i] > 0)
                {
                    int t;
                    if (pFinish.rewardsType[i] == 1)
                        t = 2;
                    else if (pFinish.rewardsType[i] == 2)
                        t = 6;
                    else
                        continue;

                    rewardItem = grid.GetChild(index).GetComponent<UIMissionReward>();
                    rewardItem.SetReward(t, itemIds[i], itemQuantities[i], Vector3.right * 40 * index);
                    index++;
                }
            }
            // Removes the unused reserved children. For example, gold 100 plus one type-1 item
            // fills slot 0 as type 5 and slot 1 as type 2, so 5 children shrink to 2.
            MonoUtil.SetChildCount(grid, null, index);
            _pGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Blocks input and then fades to black; all teardown runs in the fade callback, so the menu
    /// swap happens behind the black screen.
    /// </summary>
    void OnHide()
    {
        MenuMissionResult.ins.BlockInput();
        MenuBlackScreen.ins.FadeIn(Color.black, delegate
        {
            if (_pOnFinish != null)
            {
                _pOnFinish();
                // Cleared after the call so that a second fade cannot run the same callback again.
                _pOnFinish = null;
            }

            Unload();
			MonoSingleton<AudioManager>.ins.ScaleBGMVolume(1.0f);
            MenuBlackScreen.ins.FadeOut();
        });
    }
}
