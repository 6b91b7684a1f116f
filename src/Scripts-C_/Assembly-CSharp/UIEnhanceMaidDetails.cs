/*
 * Fills the selected maid's portrait, name, stars, element, level and carriage points, then four
 * UIEnhanceAttribute rows, one per attribute. SetMaid calls InitializeAttrs before UpdateAttrs
 * because the rows array exists only after that one-time setup.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class UIEnhanceMaidDetails : MonoBehaviour
{
  public UITexture m_maidTexture;
  public UILabel m_lbName;
  public UIGrid m_starGrid;
  public UISprite m_sprElement;
  public UISprite m_sprGrow;
  public UILabel m_lbLevel;
  public UILabel m_lbCP;

  public UIGrid m_grid;
  
  public MaidSelNode m_maidNode;

  private bool m_attrsInitialized;

  private UIEnhanceAttribute[] m_attrs;

  public MaidInfo m_maid
  {
    get
    {
      return m_maidNode.m_info;
    }
  }

  public void SetMaid(MaidSelNode maid)
  {
    m_maidNode = maid;
    UIMaidIcon512.SetTexture(m_maidTexture, m_maid.SpriteName);
    m_lbName.text = m_maid.CachedConf.FullName;
    UIMaidDetails.SetMaidStar(m_starGrid, m_maid.CachedConf.rarity, m_maid.CachedConf.canSoulCombine);
    UICenterGrid.CenterGrid(m_starGrid);
    m_sprElement.spriteName = m_maid.CachedConf.Nature.GetNatureSpriteName();
    m_sprElement.MakePixelPerfect();
    if (m_sprGrow != null)
    {
      m_sprGrow.spriteName = m_maid.CachedConf.GrowthTypeSpriteName;
    }

    m_lbLevel.text = m_maidNode.m_info.ColoredLevelText;
    // Carriage points show as -- for any maid type other than Normal.
    m_lbCP.text = m_maidNode.m_info.CachedConf.Type != E_MaidType.Normal ? "--" : m_maidNode.m_info.CachedConf.carriagePoint.ToString();

    InitializeAttrs();
    UpdateAttrs();
  }

  private void InitializeAttrs()
  {
    if (m_attrsInitialized)
    {
      return;
    }
    m_attrsInitialized = true;
    var cnt = 4;
    var gridTrans = m_grid.transform;
    // Runs once; after this, the first four children of the grid supply the rows.
    MonoUtil.SetChildCount(gridTrans, null, cnt);
    m_attrs = new UIEnhanceAttribute[cnt];
    for (int i = 0; i < cnt; ++i)
    {
      var child = gridTrans.GetChild(i);
      m_attrs[i] = child.GetComponent<UIEnhanceAttribute>();
    }
    m_grid.repositionNow = true;
  }

  public void UpdateAttrs()
  {
    var cnt = 4;
    for (int i = 0; i < cnt; ++i)
    {
      // Index i is cast to E_Attr, so the rows map in order to the enum values 0 to 3.
      m_attrs[i].SetMaid(m_maidNode, (MaidInfo.E_Attr)i);
    }
  }
}
