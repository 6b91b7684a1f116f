/*
 * Fills the maid card view. The name and growth sprite are always set; then it shows either the
 * loaded full-size texture on the HD tab or, without one, the 512 sprite on the SD tab with the
 * element and rarity stars.
 */
using UnityEngine;

public class UIMenuMaidCard : MenuRootController
{
    public UILabel m_lbName;
    public UITabPage m_tabHD;
    public UITexture m_texHD;
    public UITabPage m_tabSD;
    public UITexture m_texSD;

    public UISprite m_sprElement;
    public UISprite m_sprGrow;
    public UIGrid m_starGrid;

    public void Initialize(Texture texHD, MaidInfo maidInfo)
    {
        m_lbName.text = maidInfo.CachedConf.FullName;

        m_sprGrow.spriteName = maidInfo.CachedConf.GrowthTypeSpriteName;

        // texHD is null when the asynchronous load gave no texture; only the fallback branch sets
        // the element sprite and the stars.
        if (texHD != null)
        {
            m_tabHD.isChecked = true;
            m_tabSD.isChecked = false;
            m_texHD.mainTexture = texHD;
        }
        else
        {
            m_tabHD.isChecked = false;
            m_tabSD.isChecked = true;
            UIMaidIcon512Whole.SetTexture(m_texSD, maidInfo.SpriteName);
            m_sprElement.spriteName = maidInfo.CachedConf.Nature.GetNatureSpriteName();
            UIMaidDetails.SetMaidStar(m_starGrid, maidInfo.CachedConf.rarity, maidInfo.CachedConf.canSoulCombine);
        }
    }
}
