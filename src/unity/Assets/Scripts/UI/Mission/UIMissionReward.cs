/*
 * Fills one reward entry, with type selecting the icon and the label. Types 1, 3 and 5 show an
 * icon and a localized format with param as the amount. Types 2, 4 and 6 hide the icon and look
 * param up as an item, formula or maid id, using param2 as the count for items and maids. Any
 * other type clears the entry.
 */
using UnityEngine;

public class UIMissionReward : MonoBehaviour
{
    public UISprite m_icon;
    public UILabel m_label;

    public void SetReward(int type, int param, int param2, Vector3 posOffset)
    {
        switch (type)
        {
            case 1:
                //金币
                m_icon.enabled = true;
                m_icon.spriteName = "tag_icon_money";
                m_icon.MakePixelPerfect();
                m_label.text = string.Format(Localization.instance.Get("QUEST_GetCoin"), param);
                break;

            case 2:
                //道具
                m_icon.enabled = false;

                ItemConfigure itemConfig = StaticConfigure.ins.items.Find(x => x.ItemId == param);
                // A known item reads as its localized name, then " x ", then param2; an unknown id
                // falls back to "item" plus the id, such as "item 42".
                m_label.text = (itemConfig != null ? (Localization.instance.Get(itemConfig.ItemName) + " x " + param2) : "item " + param);
                break;

            case 3:
                //友情点
                m_icon.enabled = true;
                m_icon.spriteName = "icon_friendPoint";
                m_icon.MakePixelPerfect();
                m_label.text = string.Format(Localization.instance.Get("QUEST_GetFriendPoint"), param);
                break;

            case 4:
                //方剂
                m_icon.enabled = false;

                FormulaConfigure formulaConfig = StaticConfigure.ins.formulas.Find(x => x.FormulaId == param);
                // Formula entries show no count, and param2 is not read.
                m_label.text = (formulaConfig != null ? (Localization.instance.Get("pam_formula") + " " + Localization.instance.Get(formulaConfig.FormulaName)) : "recipe " + param);

                break;

            case 5:
                //金币
                m_icon.enabled = true;
                m_icon.spriteName = "icon_goldCoin";
                m_icon.MakePixelPerfect();
                m_label.text = string.Format(Localization.instance.Get("QUEST_GetGold"), param);
                break;

            case 6:
                //女仆
                m_icon.enabled = false;

                MaidConfigure maidConfig = StaticConfigure.ins.maids.Find(x => x.id == param);
                // The localized get-maid prefix is joined directly to the maid's name with no
                // space added.
                m_label.text = (maidConfig != null ? (Localization.instance.Get("QUEST_GetMaid") + Localization.instance.Get(maidConfig.name) + " x " + param2) : "maid " + param);

                break;

            default:
                m_icon.enabled = false;
                m_label.text = string.Empty;
                break;
        }
    }
}
