/*
 * Turns one award from either PVE result screen into a row of icon, name and count. Both public
 * overloads end in the private SetAward, which chooses a name and icon by award type, writes the
 * two labels, and then loads the icon through the chip or the item icon setter, or hides it. The
 * quick-battle award reaches it by converting its type through its integer value.
 */
using UnityEngine;

/// <summary>
/// One row of the awards list on the battle result screens (UIMenuBattleResultPVE, UIMenuQuickBattleResultPVE):
/// the icon, name and count of a chip, item, money, AP, BP or tower score award.
/// Both screens have their own Award class with the same award types.
/// </summary>
public class UIBattleAward : MonoBehaviour
{
    public UITexture m_texIcon;
    public UILabel m_lbName;
    public UILabel m_lbCount;

    public void SetAward(UIMenuBattleResultPVE.Award award)
    {
        SetAward(award.type, award.id, award.count);
    }

    public void SetAward(UIMenuQuickBattleResultPVE.Award award)
    {
        // The quick-battle type is cast through int, so each award maps to the same-named type
        // only while both enums give it the same numeric value.
        SetAward((UIMenuBattleResultPVE.E_AwardType)(int)award.type, award.id, award.count);
    }

    private void SetAward(UIMenuBattleResultPVE.E_AwardType type, int id, int count)
    {
        string name = string.Empty;
        string icon = string.Empty;
        bool isChip = false;
        switch (type)
        {
        case UIMenuBattleResultPVE.E_AwardType.Chip:
            {
                // A chip's name and piece icon come from the PVP maid configuration entry with the
                // chip's id. With no entry, the name falls back to, for example, "chip_12" for id
                // 12, and the icon stays empty.
                PVPMaidConfigure chipConf = StaticConfigure.ins.pvpMaidConf.Find(x => x.id == id);
                name = chipConf != null ? Localization.instance.Get(chipConf.name) : "chip_" + id;
                icon = chipConf != null ? chipConf.pieceIcon : string.Empty;
                isChip = true;
            }
            break;
        case UIMenuBattleResultPVE.E_AwardType.Item:
            {
                // Items are found the same way in the item configuration, with "item_" plus the id
                // as the fallback name.
                ItemConfigure itemConf = StaticConfigure.ins.items.Find(x => x.ItemId == id);
                name = itemConf != null ? Localization.instance.Get(itemConf.ItemName) : "item_" + id;
                icon = itemConf != null ? itemConf.ItemIcon : string.Empty;
            }
            break;
        case UIMenuBattleResultPVE.E_AwardType.Money:
            name = Localization.instance.Get("EXPLORE_Coin");
            icon = "player_carriageCoin";
            break;
        // AP, BP and tower score set no icon, so their rows show only the fixed name and the
        // count.
        case UIMenuBattleResultPVE.E_AwardType.AP:
            name = "AP";
            break;
        case UIMenuBattleResultPVE.E_AwardType.BP:
            name = "BP";
            break;
        case UIMenuBattleResultPVE.E_AwardType.TowerScore:
            name = "Tower Score";
            break;
        }

        m_lbName.text = name;
        // A count of 5 shows as "x5".
        m_lbCount.text = "x" + count;
        // An empty icon (a chip or item with no configuration entry, AP, BP or tower score)
        // disables the texture, and nothing is loaded.
        m_texIcon.enabled = !string.IsNullOrEmpty(icon);
        if (!m_texIcon.enabled)
        {
            return;
        }
        // Only chip rows use the chip icon setter; every other row that has an icon uses the item
        // icon setter.
        if (isChip)
        {
            UIChipIcon128.SetTexture(m_texIcon, icon);
        }
        else
        {
            UIItemIcon96.SetTexture(m_texIcon, icon);
        }
    }
}
