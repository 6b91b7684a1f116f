/*
 * Shows the outcome of an alchemy. Initiate stores the result, item and count, ExpressData later
 * turns them into a sprite, localized text, an icon and a count label, and a touch hides the
 * panel. The static instance is set in Awake and cleared on destroy only while it still points at
 * this panel.
 */
using UnityEngine;

/// <summary>
/// 炼金结果面板：大成功/成功/失败，以及得到的道具和数量；点击关闭
/// </summary>
public class AlchemyResultPanelController : BasePanelController
{
    private static AlchemyResultPanelController mInstance = null;

    public UISprite mSpriteResult = null;
    public UILabel mLabelResult = null;
    public UITexture mTextureItem = null;
    public UILabel mLabelItemName = null;
    public UILabel mLabelItemCount = null;

    private AlchemyResult mResult = AlchemyResult.None;
    private int mItemId;
    private int mCount;

    public static AlchemyResultPanelController Instance()
    {
        return mInstance;
    }

    void Awake()
    {
        mInstance = this;
        mCachedTrans = transform;
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    public void Initiate(AlchemyResult result, int item_id, int count)
    {
        mResult = result;
        mItemId = item_id;
        mCount = count;
    }

    public void ExpressData()
    {
        // The lowercased enum name builds both keys, so None gives the sprite "alchemy_none" and
        // the text key "pam_result_none".
        string resultName = mResult.ToString().ToLower();
        mSpriteResult.spriteName = "alchemy_" + resultName;
        mLabelResult.text = Localization.instance.Get("pam_result_" + resultName);

        ItemConfigure itemConf = SingletonProvider<DataCenter>.Instance.GetItemConfigureInfoFromId(mItemId);
        // An unknown item hides the icon and blanks the name, while the count label is still
        // written.
        if (itemConf != null)
        {
            mTextureItem.enabled = true;
            UIItemIcon96.SetTexture(mTextureItem, itemConf.ItemIcon);
            mLabelItemName.text = Localization.instance.Get(itemConf.ItemName);
        }
        else
        {
            mTextureItem.enabled = false;
            mLabelItemName.text = string.Empty;
        }
        mLabelItemCount.text = "x" + mCount;
    }

    private void OnTouch(GameObject go)
    {
        Hide();
    }
}
