/*
 * Lets the player pick a normal maid and enhance one of her attributes. The maid button opens a
 * selection list, and the chosen maid is shown on the info tab. Clicking an attribute there
 * snapshots the maid and sends an enhance request. The reply handler compares the refreshed maid
 * with the snapshot to decide whether to play the gain effect and whether the result was a
 * multi-level one.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class UIMenuMaidEnhance : MenuRootController
{
  public UITabPage m_selectMaidTab;

  public UITabPage m_maidInfoTab;

  public UIEnhanceMaidDetails m_maidDetails;

  private MaidInfo m_maidBeforeEnhance;

  private UIEnhanceAttribute m_curAttr;

  public void Initialize()
  {
    m_selectMaidTab.isChecked = true;
  }

  private void OnBack()
  {
    Unload();
  }

  private void OnMaidClicked(GameObject go)
  {
    var player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
    var sels = new List<MaidSelNode>();
    for (int i = 0; i < player.maidList.Count; ++i)
    {
      var maidSelNode = new MaidSelNode();
      maidSelNode.m_info = player.maidList[i];
      // Maids of any type other than Normal stay in the list but are excluded, with a localization
      // key as the reason.
      if (maidSelNode.m_info.CachedConf.Type != E_MaidType.Normal)
      {
        maidSelNode.m_isExcluded = true;
        maidSelNode.m_reason = "MAID_CannotEnhance";
      }
      else if (!m_selectMaidTab.isChecked && null != m_maidDetails.m_maidNode && m_maidDetails.m_maid.id == maidSelNode.m_info.id)
      {
        // Pre-selects the maid already being shown, but only while the info tab is active.
        maidSelNode.m_isSelected = true;
      }
      sels.Add(maidSelNode);
    }
    Singleton<MenuMaidSelection>.ins.Show(sels, 1, 0, 0, true, OnMaidSelected);
  }

  private void OnMaidSelected(long[] maidIDs)
  {
    if (maidIDs == null || maidIDs.Length < 1)
    {
      return;
    }

    // Only the first returned id is used; an id no longer owned by the player is ignored.
    var maid = Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find(x => x.id == maidIDs[0]);
    if (maid == null)
    {
      return;
    }
    m_maidDetails.SetMaid(new MaidSelNode { m_info = maid });
    m_maidInfoTab.isChecked = true;
  }

  // 点击某项属性：消耗道具强化这项属性
  private void OnAttrClicked(GameObject go)
  {
    if (m_selectMaidTab.isChecked || null == m_maidDetails.m_maidNode)
    {
      return;
    }

    // The click may land on a child object, so the attribute component is looked up among its
    // parents.
    var attr = NGUITools.FindInParents<UIEnhanceAttribute>(go);
    if (attr == null)
    {
      return;
    }
    if (!attr.m_canEnhance)
    {
      Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get(attr.m_reason));
      return;
    }

    m_curAttr = attr;
    // Deep copy through JSON, so the before values survive when the live maid object is changed in
    // place, as PlayerInfo.Update does.
    m_maidBeforeEnhance = m_maidDetails.m_maid.ToJSonString().FromJSonString<MaidInfo>();
    if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
    {
    }
    else
    {
      var requestArgs = new JsonObject();
      requestArgs.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.id);
      requestArgs.Add("target", m_maidDetails.m_maid.id);
      requestArgs.Add("attr", (int)attr.m_attr);
      MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.maidEnhance", requestArgs, E_SignalType.OnPlayerChange, OnMaidEnhance);
    }
  }

  private void OnMaidEnhance(JsonObject data)
  {
    if (data.StandardErrorHandler())
    {
      return;
    }

    var newMaidInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find(x => x.id == m_maidBeforeEnhance.id);
    if (newMaidInfo == null)
    {
      // The maid is gone from the player's data, so the menu falls back to the selection tab.
      m_selectMaidTab.isChecked = true;
      return;
    }

    // 一次升了不止一级就是暴击
    var attr = m_curAttr.m_attr;
    // E.g. level 3 before and 5 after gives 2, which counts as a critical; a value gain with a
    // level gain of 0 or 1 still plays the normal effect.
    var gainedLevel = newMaidInfo.GetEnhanceLevel(attr) - m_maidBeforeEnhance.GetEnhanceLevel(attr);
    var gainedValue = newMaidInfo.GetEnhancedAttribute(attr) - m_maidBeforeEnhance.GetEnhancedAttribute(attr);

    m_maidDetails.m_maidNode.m_info = newMaidInfo;
    m_maidDetails.SetMaid(m_maidDetails.m_maidNode);
    if (gainedValue > 0)
    {
      m_curAttr.PlayEffect(gainedLevel > 1, gainedValue);
    }
  }
}
