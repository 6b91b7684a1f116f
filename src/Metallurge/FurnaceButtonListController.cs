/*
 * Drives three furnace selection buttons. A click on an unlocked button that is not already
 * selected switches the main panel to furnace index 0, 1 or 2. UpdateButtonLock locks each button
 * while the profile level is below 1, 20 or 30, showing a lock icon and a formatted unlock label.
 * The selection is tracked as a string key that Start sets to 'pot1'.
 */
using UnityEngine;

public class FurnaceButtonListController : MonoBehaviour
{

	private static FurnaceButtonListController mInstance; 

	private string mCurrentSelect;

	[HideInInspector]
	public bool mFurnace1ButtonLockFlag = false;
	[HideInInspector]
	public bool mFurnace2ButtonLockFlag = false;
	[HideInInspector]
	public bool mFurnace3ButtonLockFlag = false;

	public UISprite mFurnace1ButtonLockIcon = null;
	public UISprite mFurnace2ButtonLockIcon = null;
	public UISprite mFurnace3ButtonLockIcon = null;

	public UILabel MFurnace1ButtonLabel = null;
	public UILabel MFurnace2ButtonLabel = null;
	public UILabel MFurnace3ButtonLabel = null;

    public CheckHighlight hightlight1 = null;
    public CheckHighlight hightlight2 = null;
    public CheckHighlight hightlight3 = null;

    public GameObject initHightlight = null;

	public static FurnaceButtonListController Instance()
	{
		return mInstance;
	}

	void Awake()
	{
		mInstance = this;
	}

	void Start()
	{
		GameObject furnace1 = transform.FindChild("Furnace1").gameObject;
		GameObject furnace2 = transform.FindChild("Furnace2").gameObject;
		GameObject furnace3 = transform.FindChild("Furnace3").gameObject;

		// Assigning with = replaces any handler already on these listeners instead of adding to
		// them.
		UIEventListener.Get(furnace1).onClick = ButtonClickFurnace1;
		UIEventListener.Get(furnace2).onClick = ButtonClickFurnace2;
		UIEventListener.Get(furnace3).onClick = ButtonClickFurnace3;

		mCurrentSelect = "pot1";

        // Highlights follow the lock flags only as they stand when Start runs; UpdateButtonLock
        // does not change them later.
        hightlight1.enabled = !mFurnace1ButtonLockFlag;
        hightlight2.enabled = !mFurnace2ButtonLockFlag;
        hightlight3.enabled = !mFurnace3ButtonLockFlag;
	}

	private void ButtonClickFurnace1(GameObject button)
	{
        // A locked button does nothing. An unlocked click hides the initial highlight even when it
        // re-clicks the selected furnace, because that happens before the early return.
        if (mFurnace1ButtonLockFlag) return;

        initHightlight.SetActive(false);
		if(mCurrentSelect == "pot1")
		{
			return;
		}

		mCurrentSelect = "pot1";
		MainPanelController.Instance().ChangeFurnace(0);
	}

	private void ButtonClickFurnace2(GameObject button)
	{
        if (mFurnace2ButtonLockFlag) return;

        initHightlight.SetActive(false);
		if(mCurrentSelect == "pot2")
		{
			return;
		}

		mCurrentSelect = "pot2";
		MainPanelController.Instance().ChangeFurnace(1);
	}

	private void ButtonClickFurnace3(GameObject button)
	{
        if (mFurnace3ButtonLockFlag) return;

        initHightlight.SetActive(false);
		if(mCurrentSelect == "pot3")
		{
			return;
		}

		mCurrentSelect = "pot3";
		MainPanelController.Instance().ChangeFurnace(2);
	}

	public void UpdateButtonLock()
	{

		// Each threshold is compared with profile.lv. For example, level 25 unlocks furnaces 1 and
		// 2 and locks furnace 3, whose label formats 30 into the unlock text.
		int level = 1;
		PlayerInfo pi = SingletonProvider<DataCenter>.Instance.PlayerInfo;
		if(pi.profile.lv < level)
		{
			mFurnace1ButtonLockFlag = true;
			mFurnace1ButtonLockIcon.enabled = true;
			MFurnace1ButtonLabel.text = string.Format(Localization.instance.Get("pam_alchemy_level_unlock"), level);
		}
		else
		{
			mFurnace1ButtonLockFlag = false;
			mFurnace1ButtonLockIcon.enabled = false;
			MFurnace1ButtonLabel.text = string.Empty;
		}

		level = 20;
		if(pi.profile.lv < level)
		{
			mFurnace2ButtonLockFlag = true;
			mFurnace2ButtonLockIcon.enabled = true;
			MFurnace2ButtonLabel.text = string.Format(Localization.instance.Get("pam_alchemy_level_unlock"), level);
		}
		else
		{
			mFurnace2ButtonLockFlag = false;
			mFurnace2ButtonLockIcon.enabled = false;
			MFurnace2ButtonLabel.text = string.Empty;
		}

		level = 30;
		if(pi.profile.lv < level)
		{
			mFurnace3ButtonLockFlag = true;
			mFurnace3ButtonLockIcon.enabled = true;
			MFurnace3ButtonLabel.text = string.Format(Localization.instance.Get("pam_alchemy_level_unlock"), level);
		}
		else
		{
			mFurnace3ButtonLockFlag = false;
			mFurnace3ButtonLockIcon.enabled = false;
			MFurnace3ButtonLabel.text = string.Empty;
		}
	}
}
