/*
 * Shows one ingredient of a recipe. Initiate stores the id and the needed count, and ExpressData
 * reads the item's configuration and the owned amount from DataCenter to fill in the icon, the
 * name and a coloured count.
 */
using UnityEngine;

/// <summary>
/// 配方详情里的一种素材：图标、名称、持有数/需要数(不足时标红，配方不可用)
/// </summary>
public class MaterialController : MonoBehaviour
{
    public UITexture mTextureIcon = null;
    public UILabel mLabelName = null;
    public UILabel mLabelCount = null;

    private long mId;
    private int mNeedCount;

    public void Initiate(long material_id, int need_count)
    {
        mId = material_id;
        mNeedCount = need_count;
    }

    public void ExpressData()
    {
        DataCenter data = SingletonProvider<DataCenter>.Instance;
        ItemConfigure itemConf = data.GetItemConfigureInfoFromId(mId);
        if (itemConf != null)
        {
            UIItemIcon96.SetTexture(mTextureIcon, itemConf.ItemIcon);
            mLabelName.text = Localization.instance.Get(itemConf.ItemName);
        }
        else
        {
            mLabelName.text = string.Empty;
        }

        ItemInfo itemInfo = data.GetItemInfoFromId(mId);
        // A missing ItemInfo counts as none owned. For example, owning 2 of 5 gives
        // "[FF0000]2[-]/5", which NGUI shows in red.
        int haveCount = itemInfo != null ? itemInfo.amount : 0;
        bool enough = haveCount >= mNeedCount;
        mLabelCount.text = (enough ? "[FFFFFF]" : "[FF0000]") + haveCount + "[-]/" + mNeedCount;

        // This only ever sets FormulaValid to false. One short ingredient is enough to mark the
        // recipe invalid.
        if (!enough && FormulaDetailController.Instance() != null)
        {
            FormulaDetailController.Instance().FormulaValid = false;
        }
    }
}
