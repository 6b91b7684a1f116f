/*
 * Runs the capture screen after a battle. Initialize lists the offered cards; clicking a card
 * selects it, and the big, small and cancel handlers move contract items between the available and
 * used counts. OK gathers each contracted card into a request, answers it locally in Local
 * connection state or sends it to the server, and ShowCatchResult marks the cards and reports the
 * catches. m_committedRequest is set at submission: after that, card clicks only show details, and
 * OK or Back ends the battle.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class UIMenuMaidCatch : MenuRootController
{
    public UIMaidList m_maidList;
    public UIMaidDetails m_maidDetails;
    public UILabel m_lbBigCount;
    public UILabel m_lbSmallCount;
    public GameObject m_goCatchButton;

    private UIMaidInfoCatch m_curMaidInfo;
    
    private int m_bigCount;
    private int m_smallCount;

    private BattleResult m_battleResult;
    
    /// <summary>
    /// Contract item configurations are looked up by item ID on first use and then cached; a lookup
    /// that finds nothing leaves null and is tried again on the next read.
    /// </summary>
    ItemConfigure _SMALL_CONF;
    ItemConfigure SMALL_CONF
    {
        get
        {
            if (_SMALL_CONF == null)
                _SMALL_CONF = StaticConfigure.ins.items.Find(x => x.ItemId == MenuMaidCatch.SMALL_CONTACT_ID);
            return _SMALL_CONF;
        }
    }

    ItemConfigure _BIG_CONF;
    ItemConfigure BIG_CONF
    {
        get
        {
            if (_BIG_CONF == null)
                _BIG_CONF = StaticConfigure.ins.items.Find(x => x.ItemId == MenuMaidCatch.BIG_CONTACT_ID);
            return _BIG_CONF;
        }
    }

    string SMALL_NAME
    {
        get { return Localization.instance.Get(SMALL_CONF.ItemName); }
    }

    string BIG_NAME
    {
        get { return Localization.instance.Get(BIG_CONF.ItemName); }
    }

    /// <summary>
    /// Contracts assigned but not yet submitted; the remaining count shown is the owned count minus
    /// these.
    /// </summary>
    int m_usedBigCount;
    int m_usedSmallCount;

    /// <summary>
    /// Set once a request is submitted, before any response arrives; it stops further contract
    /// changes and resubmission.
    /// </summary>
    bool m_committedRequest;

    MaidCatchResp GetCatchResp(MaidCatchReq req)
    {
        // Builds the results locally: success alternates by position, so entries 0, 1 and 2 get 0,
        // 1 and 0, and the second of three cards is the only catch.
        int num = req.capture_info.Length;
        MaidCatchResp resp = new MaidCatchResp();
        resp.capture_result = new MaidCatchResultPair[num];
        for (int i = 0; i < num; ++i)
        {
            resp.capture_result[i] = new MaidCatchResultPair
            {
                maidid = req.capture_info[i].maidid,
                success = i % 2
            };
        }
        return resp;
    }

    MaidCatchReq GetCatchReq()
    {
        List<MaidCatchPair> catchInfos = new List<MaidCatchPair>();
        // Only cards with a contract go into the request, in list order; maidid carries the card's
        // config ID, and contract carries the enum value as an integer.
        foreach (UIMaidInfo uiInfo in m_maidList.m_maidInfoList)
        {
            UIMaidInfoCatch uiInfoCatch = uiInfo as UIMaidInfoCatch;
            if (uiInfoCatch.m_contractState != E_MaidContract.NoContract)
            {
                catchInfos.Add(new MaidCatchPair
                {
                    maidid = uiInfoCatch.m_maidNode.m_info.configid,
                    contract = (int)uiInfoCatch.m_contractState
                });
            }
        }
        MaidCatchReq req = new MaidCatchReq();
        req.capture_info = catchInfos.ToArray();
        return req;
    }

    public void Initialize(int[] maidCardIDs, int bigContractCount, int smallContractCount, BattleResult battleResult)
    {
        // Each card gets a list-local id counting from 1, so cards [7, 9] become ids 1 and 2 with
        // config IDs 7 and 9.
        MaidInfo[] maidInfos = new MaidInfo[maidCardIDs.Length];
        for (int i = 0; i < maidCardIDs.Length; ++i)
        {
            maidInfos[i] = new MaidInfo
            {
                id = i + 1,
                configid = maidCardIDs[i]
            };
        }

        m_bigCount = bigContractCount;
        m_smallCount = smallContractCount;

        m_battleResult = battleResult;

        m_maidList.SetMaids(maidInfos, 0);

        UIMaidInfo firstInfo = null;
        // Keeps the first list entry. At least one card ID is needed, because SetMaid below reads
        // its node.
        foreach (UIMaidInfo uiInfo in m_maidList.m_maidInfoList)
        {
            if (firstInfo == null)
            {
                firstInfo = uiInfo;
            }
        }

        m_maidDetails.SetMaid(firstInfo.m_maidNode);

        UpdateContractCount();
    }

    private void OnMaidClicked(GameObject go)
    {
        // The clicked card becomes the target of the contract and cancel handlers.
        m_curMaidInfo = go.GetComponent<UIMaidInfoCatch>();
        m_curMaidInfo.PlayHighlight();
        m_maidDetails.SetMaid(m_curMaidInfo.m_maidNode);

        // After submission, clicks only show details.
        if (m_committedRequest) return;

        m_curMaidInfo.ShowContracts();

        // Returns every other card to its resting view, so only the clicked card shows contract
        // buttons.
        foreach (UIMaidInfo uiInfo in m_maidList.m_maidInfoList)
        {
            if (uiInfo != m_curMaidInfo)
            {
                uiInfo.ShowContents();
            }
        }
    }

    //For tutorial
    void ClickMaidByIndex(int index)
    {
        OnMaidClicked(m_maidList.m_maidInfoList[index].gameObject);
    }

    //For Tutorial
    void ClickTutorialContact()
    {
        // Relies on a card having been clicked first, since OnSmallContract writes to
        // m_curMaidInfo.
        OnSmallContract(null);
    }

    private void OnBigContract(GameObject go)
    {
        // Remaining is owned minus assigned: with 1 owned and 1 assigned, 0 remains and the
        // message box shows instead.
        if (m_bigCount - m_usedBigCount <= 0)
        {
            Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("LOBBY_ItemNotEnough"), BIG_NAME), string.Empty);
            return;
        }

        // The contract buttons show only on a card without a contract, so there is no earlier item
        // to return here.
        ++m_usedBigCount;
        m_curMaidInfo.m_contractState = E_MaidContract.BigContract;
        m_curMaidInfo.ShowContents();
        UpdateContractCount();
    }

    private void OnSmallContract(GameObject go)
    {
        if (m_smallCount - m_usedSmallCount <= 0)
        {
            // Offers the store. When the store closes, the owned count is read again from the
            // player's items while the used count stays, so the remaining count includes any
            // purchase.
            Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("LOBBY_ItemNotEnoughAndBuy"), SMALL_NAME), string.Empty,
                flag =>
                {
                    if (flag)
                    {
                        Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, () =>
                        {
                            m_smallCount = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(MenuMaidCatch.SMALL_CONTACT_ID);
                            UpdateContractCount();
                        });
                    }
                });
            return;
        }

        ++m_usedSmallCount;
        m_curMaidInfo.m_contractState = E_MaidContract.SmallContract;
        m_curMaidInfo.ShowContents();
        UpdateContractCount();
    }

    private void OnCancelContract(GameObject go)
    {
        // Returns the item of whichever kind the card held to the pool; a card without a contract
        // changes no count.
        if (m_curMaidInfo.m_contractState == E_MaidContract.BigContract)
        {
            --m_usedBigCount;
        }
        else if (m_curMaidInfo.m_contractState == E_MaidContract.SmallContract)
        {
            --m_usedSmallCount;
        }
        m_curMaidInfo.m_contractState = E_MaidContract.NoContract;
        m_curMaidInfo.ShowContents();
        UpdateContractCount();
    }

    private void UpdateContractCount()
    {
        // The labels show the remaining items: 3 big owned with 1 assigned shows 2.
        m_lbBigCount.text = (m_bigCount - m_usedBigCount).ToString();
        m_lbSmallCount.text = (m_smallCount - m_usedSmallCount).ToString();
    }

    //For tutorial
    void ClickTutorialOK()
    {
        // Commits a fixed result without any request, with the first card caught.
        m_curMaidInfo.ShowContents();
        m_committedRequest = true;

        MaidCatchResp resp = new MaidCatchResp();
        resp.capture_result = new MaidCatchResultPair[1];
        resp.capture_result[0] = new MaidCatchResultPair
        {
            maidid = m_maidList.m_maidNodeList[0].m_info.configid,
            success = 1
        };
        ShowCatchResult(resp.capture_result);
    }

    void FinishTutorial()
    {
        Singleton<MenuMaidCatch>.ins.Unload();
    }

    private void OnBack(GameObject go)
    {
        // Once the request is submitted, or when no contract items were offered, the battle ends
        // without asking; otherwise the player must confirm giving up the capture.
        if (m_committedRequest || (m_bigCount + m_smallCount) == 0)
        {
            Singleton<MenuMaidCatch>.ins.BlockInput();
            MenuBattleResultPVE.FinishBattle();
        }
        else
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_CatchCancelConfirm"), string.Empty,
                flag =>
                {
                    if (flag)
                    {
                        Singleton<MenuMaidCatch>.ins.BlockInput();
                        MenuBattleResultPVE.FinishBattle();
                    }
                });
        }
    }

    private void OnOK(GameObject go)
    {
        // An OK after submission ends the battle.
        if (m_committedRequest)
        {
            Singleton<MenuMaidCatch>.ins.BlockInput();
            MenuBattleResultPVE.FinishBattle();
            return;
        }

        MaidCatchReq req = GetCatchReq();

        // At least one contract means a card was clicked, so m_curMaidInfo is set for
        // ShowContents.
        if (req.capture_info.Length > 0)
        {
            m_curMaidInfo.ShowContents();
            // Set before the request is sent, so repeated presses end the battle instead of
            // sending again.
            m_committedRequest = true;
            if (WWWConnect.ins.State == E_ConnectionState.Local)
            {
                MaidCatchResp resp = GetCatchResp(req);
                ShowCatchResult(resp.capture_result);
            }
            else
            {
                // The server reply arrives later through OnMaidCatchResult.
                WWWConnect.ins.Request("area.fightHandler.battleCaptureMaid", req.ToReqMessage(),
                                       E_SignalType.OnMaidCatchResult, new System.Action<JsonObject>(OnMaidCatchResult));
            }
        }
        else
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_CatchSelectMaid"), string.Empty);
        }
    }

    private void ShowCatchResult(MaidCatchResultPair[] resultPairs)
    {
        // Works on a copy and removes each matched result, so cards sharing a config ID take
        // results in order: results (7,1),(7,0) give the first card success and the second
        // failure.
        List<MaidCatchResultPair> pairList = new List<MaidCatchResultPair>(resultPairs);
        List<int> m_successMaids = new List<int>();
        foreach (UIMaidInfo uiInfo in m_maidList.m_maidInfoList)
        {
            
            UIMaidInfoCatch uiInfoCatch = uiInfo as UIMaidInfoCatch;
            if (uiInfoCatch.m_contractState != E_MaidContract.NoContract)
            {
                MaidCatchResultPair resultPair = pairList.Find(x => x.maidid == uiInfoCatch.m_maidNode.m_info.configid);
                // A card with no matching result counts as failed.
                if(resultPair == null || resultPair.success == 0)
                {
                    uiInfoCatch.ShowCatchResult(false);
                }
                else
                {
                    uiInfoCatch.ShowCatchResult(true);
                    m_successMaids.Add(resultPair.maidid);
                }
                if (resultPair != null)
                {
                    pairList.Remove(resultPair);
                }
            }
        }

        if (m_successMaids.Count > 0)
        {
            // Shows a hint when the player's maid count is already at or above the limit; the
            // catch animation still plays.
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count >= Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxMaidCount)
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_MaidCountLimitHint"),
                                                   string.Empty,
                                                   UIWidget.Pivot.Center, null, 0, E_ModalLayer.Normal);
            }
            Singleton<MenuGetMaidAnim>.ins.Show(m_successMaids.ToArray());
            if (m_battleResult != null)
            {
                // The caught config IDs are stored only when a battle result was passed to Show.
                m_battleResult.m_catchedMaids = m_successMaids.ToArray();
            }
        }

        if (m_goCatchButton != null)
        {
            m_goCatchButton.SetActive(false);
        }
    }

    void OnMaidCatchResult(JsonObject data)
    {
        // On an error no results are drawn, but m_committedRequest stays set, so the next OK ends
        // the battle.
        if (data.StandardErrorHandler())
        {
            return;
        }

        // Parses the reply text again into MaidCatchResp through its JSON member attributes.
        MaidCatchResp resp = data.ToString().FromJSonString<MaidCatchResp>();
        ShowCatchResult(resp.capture_result);
    }
}
