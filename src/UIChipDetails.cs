/*
 * Fills the detail panel for one chip: localized name and description from its cached
 * configuration, the owned amount over a fixed total, and a star row drawn from the special
 * configuration's rarity, then recentred.
 */
using CodeTitans.JSon;
using UnityEngine;

public class UIChipDetails : MonoBehaviour
{
    public UILabel m_lbName;
    public UILabel m_lbCollection;
    public UILabel m_lbDesc;
    public UIGrid  m_starGrid;
	
    public void SetChipInfo(ChipInfo chip)
    {
        m_lbName.text = Localization.instance.Get(chip.CachedConf.name);
        m_lbCollection.text = Localization.instance.Get("PVPMAID_ChipCollection") + " " + chip.amount + "/8";
        m_lbDesc.text = Localization.instance.Get(chip.CachedConf.desc);
        UIMaidDetails.SetMaidStar(m_starGrid, chip.CachedConf.CachedSpecialConf.rarity, chip.CachedConf.CachedSpecialConf.canSoulCombine, null);
        UICenterGrid.CenterGrid(m_starGrid);
    }
}
