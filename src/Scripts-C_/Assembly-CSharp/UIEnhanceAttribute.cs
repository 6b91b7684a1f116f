/*
 * Shows one maid attribute row for enhancement: base and bonus values, a capacity bar, and the
 * item cost for the next level. It records in m_canEnhance and m_reason whether enhancing is
 * allowed. PlayEffect spawns a floating result label under transEffect after an enhancement and
 * destroys it when its animation ends.
 */
using System;
using UnityEngine;

public class UIEnhanceAttribute : MonoBehaviour
{
  private const float BG_SIZE_X     = 200f;
  private const float FG_SIZE_X_DIFF = -4f;
  public UISprite sprButton;                                // 最下层的按钮
  public UISprite sprAttr;
  public UILabel  lbBase;
  public UILabel  lbEnhance; 
  public UISprite sprLimitBG;
  public UISprite sprLimitFG;
  public UITexture texItem;
  public UILabel  lbItem;
  public Transform transEffect;
  
  public MaidInfo.E_Attr m_attr;
  public bool m_canEnhance;
  public string m_reason;

  public void SetMaid(MaidSelNode node, MaidInfo.E_Attr attr)
  {
    m_attr = attr;
    sprAttr.spriteName = "tag_" + m_attr.ToString();
    sprAttr.MakePixelPerfect();

    lbBase.text = node.m_info.GetBaseAttribute(m_attr).ToString();
    var enhanceValue = node.m_info.GetEnhancedAttribute(m_attr);
    lbEnhance.text = enhanceValue > 0 ? "+" + enhanceValue : string.Empty;
    var enhanceConf = node.m_info.EnhanceConf;
    // Bar width grows with this maid's level cap; e.g. if MAXEnhanceLevel were 10 and EnhanceLvMax
    // 5, the width is 200 / 10 * 5 = 100 and the foreground is 96.
    var sizeX = BG_SIZE_X / MaidEnhanceConfigure.MAXEnhanceLevel * enhanceConf.EnhanceLvMax;
    SetLocalScaleX(sprLimitBG.cachedTransform, sizeX);
    SetLocalScaleX(sprLimitFG.cachedTransform, sizeX + FG_SIZE_X_DIFF);
    // Fill is the bonus divided by the most this maid can gain, EnhanceLvMax times GetUpPerLv;
    // e.g. bonus 6, cap 5 and 2 per level give 6 / 5 / 2 = 0.6.
    sprLimitFG.fillAmount = (float)enhanceValue / enhanceConf.EnhanceLvMax / enhanceConf.GetUpPerLv(m_attr);

    var itemConf = enhanceConf.GetItemConf(m_attr);
    if (null == itemConf || !node.CanSelect)
    {
      texItem.enabled = false;
      lbItem.text = string.Empty;
      m_canEnhance = false;
      m_reason = "MAID_CannotEnhance";
    }
    else
    {
      var enhanceLv = node.m_info.GetEnhanceLevel(m_attr);
      if (enhanceLv >= enhanceConf.EnhanceLvMax)
      {
        texItem.enabled = false;
        lbItem.text = string.Empty;
        m_canEnhance = false;
        m_reason = "MAID_EnhanceLvMax";
      }
      else
      {
        texItem.enabled = true;
        UIItemIcon96.SetTexture(texItem, itemConf.ItemIcon);
        // Cost is for the next level, enhanceLv + 1, and the label reads like x3 (5), shown in red
        // when the owned count is less than needed.
        var needCount = StaticConfigure.ins.maidEnhanceItemFormula.GetItemCount(enhanceConf.id, enhanceLv + 1);
        var haveCount = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount((int)itemConf.ItemId);
        lbItem.text = "x" + needCount + (needCount > haveCount ? " [ff0000](" : " [f8cf3c](") + haveCount + ")[-]";
        if (needCount > haveCount)
        {
          m_canEnhance = false;
          m_reason = "MAID_EnhanceItemNotEnough";
        }
        else
        {
          // m_reason is left as it was, so it only means something while m_canEnhance is false.
          m_canEnhance = true;
        }
      }
    }

    sprButton.color = m_canEnhance ? Color.white : Color.gray;
  }

  public void PlayEffect(bool isCritical, int value)
  {
    var effPrefab = Resources.Load("Prefabs/eff_MaidEnhance") as GameObject;
    var effTrans = MonoUtil.CreatePrefab(effPrefab, effPrefab.name, transEffect);
    var label = effTrans.GetComponentInChildren<UILabel>();
    label.text = (isCritical ? Localization.instance.Get("MAID_Critical") + " " : string.Empty) + Localization.instance.Get("MAID_Attr_" + m_attr) + "+" + value;
    effTrans.GetComponent<UIAnimController>().Play(() =>
      {
        UnityEngine.Object.Destroy(effTrans.gameObject);
      });
  }

  /// <summary>
  /// localScale is a struct, so it is copied, changed and written back.
  /// </summary>
  private void SetLocalScaleX(Transform trans, float x)
  {
    var oldScale = trans.localScale;
    oldScale.x = x;
    trans.localScale = oldScale;
  }
}
