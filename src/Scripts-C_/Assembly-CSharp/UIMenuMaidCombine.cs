/*
 * Drives the soul-combine screen. The player picks an eligible maid through MenuMaidSelection.
 * OnOK works out from the days since the last combine whether items must be spent, confirms
 * through message boxes and sends the server request. OnSoulCombine compares the reply with the
 * JSON copy held in m_maidBeforeCombine, refreshes the view and plays the before/after animation.
 * UpdateHintLabels redraws item counts and the cooldown countdown after a combine and after a
 * store visit.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class UIMenuMaidCombine : MenuRootController
{
  /// <summary>
  /// Item ids looked up in StaticConfigure.ins.items; one BIG item covers a whole cooldown, while
  /// SMALL items are spent one per remaining day.
  /// </summary>
  public const int SMALL_ITEM_ID = 42;
  public const int BIG_ITEM_ID = 43;

  /// <summary>
  /// Cooldown after a combine, in days; also the number of small items asked for when a whole
  /// cooldown remains.
  /// </summary>
  public const int COMBINE_CD_DAYS = 7;

  private ItemConfigure _SMALL_CONF;
  private ItemConfigure _BIG_CONF;

  public UITabPage m_selectMaidTab;

  public UITabPage m_maidInfoTab;

  public UIMaidDetails m_maidDetails;

  public Transform m_profileTrans;

  public Transform m_btnResetSelectionTrans;

  public UITexture m_texBig;
  public UITexture m_texSmall;
  public UILabel m_lbItemBigCount;
  public UILabel m_lbItemSmallCount;
  public UILabel m_lbCountdown;

  public UIMenuMaidCombineUseItem m_menuMaidCombineUseItem;

  private ItemConfigure SMALL_CONF
  {
    get
    {
      // A null lookup is not cached, so a missing entry is searched for again on every access.
      if (_SMALL_CONF == null)
      {
        _SMALL_CONF = StaticConfigure.ins.items.Find(x => x.ItemId == SMALL_ITEM_ID);
      }
      return _SMALL_CONF;
    }
  }

  private ItemConfigure BIG_CONF
  {
    get
    {
      if (_BIG_CONF == null)
      {
        _BIG_CONF = StaticConfigure.ins.items.Find(x => x.ItemId == BIG_ITEM_ID);
      }
      return _BIG_CONF;
    }
  }

  private string SMALL_NAME
  {
    get
    {
      return Localization.instance.Get(SMALL_CONF.ItemName);
    }
  }

  private string BIG_NAME
  {
    get
    {
      return Localization.instance.Get(BIG_CONF.ItemName);
    }
  }

  private MaidInfo m_maidBeforeCombine;

  public void Initialize()
  {
    UpdateHintLabels();
    UIItemIcon96.SetTexture(m_texSmall, SMALL_CONF.ItemIcon);
    UIItemIcon96.SetTexture(m_texBig, BIG_CONF.ItemIcon);
    Singleton<TutorialManager>.ins.StartInClient(18);
  }

  private void UpdateHintLabels()
  {
    var player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
    // Shows count/limit and leaves out the limit when CarryLimit is zero or less; e.g. 3 owned
    // with a limit of 10 reads 3/10.
    m_lbItemBigCount.text = "[FFFFFF]" + player.GetItemCount(BIG_ITEM_ID) + "[-]" + (BIG_CONF.CarryLimit > 0 ? "/" + BIG_CONF.CarryLimit : string.Empty);
    m_lbItemSmallCount.text = "[FFFFFF]" + player.GetItemCount(SMALL_ITEM_ID) + "[-]" + (SMALL_CONF.CarryLimit > 0 ? "/" + SMALL_CONF.CarryLimit : string.Empty);
    // Counts down to the last combine time plus seven days; AttachTo reuses the label's existing
    // countdown, so a refresh just moves its end time.
    UICountdown.AttachTo(m_lbCountdown.gameObject).Set(player.profile.dtLastSCTime.AddDays(COMBINE_CD_DAYS));
  }

  private void GoToShop(bool isGo)
  {
    if(!isGo)
    {
      return;
    }

    Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem);
  }
  private void OnOK()
  {
    // Nothing can be combined while the selection tab is showing or no maid is chosen.
    if (m_selectMaidTab.isChecked || null == m_maidDetails.m_maid)
    {
      Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_CombineSelectTarget"));
      return;
    }
    
    // In the CN region, the maid's own rise item must also be owned in the needed amount;
    // otherwise the box offers the store through GoToShop.
    if("CN".Equals(StaticConfigure.APP_REAGION.ToUpper()) && !m_menuMaidCombineUseItem.IsEnoughItemNum())
    {
      Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_CombineitemEnough"),
                                         string.Empty, GoToShop);
      return;
    }

    var player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
    var tsSinceLastCombine = ServerTime.Now - player.profile.dtLastSCTime;
    // The fractional days since the last combine decide the cost in the three branches below.
    var elapsedSinceLastCombine = (float)tsSinceLastCombine.TotalDays;
    if (elapsedSinceLastCombine > COMBINE_CD_DAYS)
    {
      // The cooldown has fully passed, so the combine is sent with item id 0 and amount 0.
      SendCombineRequest(0, 0);
    }
    else
    {
      // Less than a day has passed, so a full cooldown remains: one big item is tried before seven
      // small ones. With neither, the player is offered the store, and closing it refreshes the
      // counts.
      if (elapsedSinceLastCombine < 1)
      {
        var bigCount = player.GetItemCount(BIG_ITEM_ID);
        var smallCount = player.GetItemCount(SMALL_ITEM_ID);
        if (bigCount > 0)
        {
          Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("MAID_CombineItemConfirm"), 1, BIG_NAME),
            string.Empty,
            (flag) =>
            {
              if (flag)
              {
                SendCombineRequest(BIG_ITEM_ID, 1);
              }
            });
        }
        else if (smallCount >= COMBINE_CD_DAYS)
        {
          Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("MAID_CombineItemConfirm"), COMBINE_CD_DAYS, SMALL_NAME),
            string.Empty,
            (flag) =>
            {
              if (flag)
              {
                SendCombineRequest(SMALL_ITEM_ID, COMBINE_CD_DAYS);
              }
            });
        }
        else
        {
          Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("MAID_CombineItemPurchase"), 1, BIG_NAME, COMBINE_CD_DAYS, SMALL_NAME),
            string.Empty,
            (flag) =>
            {
              if (flag)
              {
                Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, UpdateHintLabels);
              }
            });
        }
      }
      else
      {
        //need small
        var bigCount = player.GetItemCount(BIG_ITEM_ID);
        var smallCount = player.GetItemCount(SMALL_ITEM_ID);
        // One small item per remaining day, rounded up; e.g. 2.3 days passed gives ceil(4.7) = 5.
        // At exactly 7 days this branch is still taken and asks for 0 small items.
        var requiredSmallCount = (int)Mathf.Ceil(COMBINE_CD_DAYS - elapsedSinceLastCombine);
        if (smallCount >= requiredSmallCount)
        {
          Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("MAID_CombineItemConfirm"), requiredSmallCount, SMALL_NAME),
            string.Empty,
            (flag) =>
            {
              if (flag)
              {
                SendCombineRequest(SMALL_ITEM_ID, requiredSmallCount);
              }
            });
        }
        else if (bigCount > 0)
        {
          // Here the big item is only the fallback, the reverse of the order in the under-a-day
          // branch.
          Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("MAID_CombineItemConfirm"), 1, BIG_NAME),
            string.Empty,
            (flag) =>
            {
              if (flag)
              {
                SendCombineRequest(BIG_ITEM_ID, 1);
              }
            });
        }
        else
        {
          Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("MAID_CombineItemPurchase"), requiredSmallCount, SMALL_NAME, 1, BIG_NAME),
            string.Empty,
            (flag) =>
            {
              if (flag)
              {
                Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, UpdateHintLabels);
              }
            });
        }
      }
    }
  }

  private void SendCombineRequest(int itemID, int itemCount)
  {
    // Serializes the chosen maid and parses it back, giving a separate MaidInfo that keeps the
    // pre-combine values for OnSoulCombine and the animation.
    m_maidBeforeCombine = m_maidDetails.m_maid.ToJSonString().FromJSonString<MaidInfo>();
    if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
    {
    }
    else
    {
      // Sends the player id, target maid id, item id and amount; the free path sends item 0 with
      // amount 0.
      var requestArgs = new JsonObject();
      requestArgs.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.id);
      requestArgs.Add("target", m_maidDetails.m_maid.id);
      requestArgs.Add("item", itemID);
      requestArgs.Add("amount", itemCount);
      MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.soulCombine", requestArgs, E_SignalType.OnPlayerChange, OnSoulCombine);
    }
  }

  private void OnSoulCombine(JsonObject data)
  {
    // A true result from the error handler ends processing before the maid list is read.
    if (data.StandardErrorHandler())
    {
      return;
    }

    // The maid is looked up again by id in the player's maid list to get its state after the
    // combine.
    var newMaidInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find(x => x.id == m_maidBeforeCombine.id);
    // With the same configid, the details view is refreshed in place; a changed configid sends the
    // player back to the selection tab with no maid chosen.
    if(m_maidBeforeCombine.configid == newMaidInfo.configid)
    {
      m_maidDetails.SetMaid(m_maidDetails.m_maid);
    }
    else
    {
      m_selectMaidTab.isChecked = true;
      m_maidDetails.m_maid = null;
    }
    Singleton<MenuCombineAnim>.ins.Show(m_maidBeforeCombine, newMaidInfo);
    UpdateHintLabels();
  }

  private void OnBack()
  {
    Unload();
  }

  private void OnMaidClicked(GameObject go)
  {
    // On the selection tab, builds one node per owned maid and opens the selection menu with
    // OnMaidSelected as its callback; otherwise the click toggles between the profile and the
    // reset button.
    if (m_selectMaidTab.isChecked)
    {
      var player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
      // Formations are split at index 4 into main and sub parts so each part gets its own
      // exclusion reason.
      var mainFormation = player.profile.formation.SubArray(0, 4);
      var subFormation = player.profile.formation.SubArray(4, 8);
      var mainTowerFormation = player.profile.tower_formation.SubArray(0, 4);
      var subTowerFormation = player.profile.tower_formation.SubArray(4, 8);
      var sels = new List<MaidSelNode>();
      for (int i = 0; i < player.maidList.Count; ++i)
      {
        var maidSelNode = new MaidSelNode();
        maidSelNode.m_info = player.maidList[i];
        // Exclusion checks run in this order and the first match supplies the reason; e.g. a
        // combinable, max-level rarity-3 maid in the main formation gets MAID_ReasonInFront.
        if(maidSelNode.m_info.CachedConf.rarity < 3)
        {
          maidSelNode.m_isExcluded = true;
          maidSelNode.m_reason = "MAID_ReasonRarity3";
        }
        else if(maidSelNode.m_info.CachedConf.canSoulCombine == 0)
        {
          maidSelNode.m_isExcluded = true;
          maidSelNode.m_reason = "MAID_ReasonCannotCombine";
        }
        else if(maidSelNode.m_info.lv < maidSelNode.m_info.CachedConf.maxLV)
        {
          maidSelNode.m_isExcluded = true;
          maidSelNode.m_reason = "MAID_ReasonLevelNotMax";
        }
        else if(mainFormation.Exists(maidSelNode.m_info.id))
        {
          maidSelNode.m_isExcluded = true;
          maidSelNode.m_reason = "MAID_ReasonInFront";
        }
        else if(subFormation.Exists(maidSelNode.m_info.id))
        {
          maidSelNode.m_isExcluded = true;
          maidSelNode.m_reason = "MAID_ReasonInCombo";
        }
        else if(player.profile.alchemyformation.Exists(maidSelNode.m_info.id))
        {
          maidSelNode.m_isExcluded = true;
          maidSelNode.m_reason = "MAID_ReasonInAlchemy";
        }
        else if (mainTowerFormation.Exists(maidSelNode.m_info.id))
        {
          maidSelNode.m_isExcluded = true;
          maidSelNode.m_reason = "MAID_ReasonInTowerFront";
        }
        else if (subTowerFormation.Exists(maidSelNode.m_info.id))
        {
          maidSelNode.m_isExcluded = true;
          maidSelNode.m_reason = "MAID_ReasonInTowerCombo";
        }
        else if(CarriageInfo.IsInCarriage(player,maidSelNode.m_info.id))
        {
          maidSelNode.m_isExcluded = true;
          maidSelNode.m_reason = "MAID_ReasonCarriage";
        }
        else if (!m_selectMaidTab.isChecked && null != m_maidDetails.m_maid && m_maidDetails.m_maid.id == maidSelNode.m_info.id)
        {
          maidSelNode.m_isSelected = true;
        }
        sels.Add(maidSelNode);
      }
      Singleton<MenuMaidSelection>.ins.Show(sels, 1, 0, 0, true, OnMaidSelected);
    }
    else if (m_profileTrans.gameObject.activeSelf)
    {
      m_profileTrans.gameObject.SetActive(false);
      m_btnResetSelectionTrans.gameObject.SetActive(true);
    }
    else
    {
      m_profileTrans.gameObject.SetActive(true);
      m_btnResetSelectionTrans.gameObject.SetActive(false);
    }
  }

  private void OnMaidSelected(long[] maidIDs)
  {
    // A null or empty result leaves the screen unchanged; only the first id is used.
    if (maidIDs != null && maidIDs.Length > 0)
    {
      m_maidDetails.SetMaid(Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Find(x => x.id == maidIDs[0]));
      m_maidInfoTab.isChecked = true;
      m_profileTrans.gameObject.SetActive(true);
      m_btnResetSelectionTrans.gameObject.SetActive(false);
      // Fills the CN item panel for the new target; outside CN that call returns at once.
      m_menuMaidCombineUseItem.ShowMaidCombineUseItem(m_maidDetails.m_maid);
    }
  }

  private void OnResetSelection(GameObject go)
  {
    m_selectMaidTab.isChecked = true;
    m_maidDetails.m_maid = null;
  }
}
