/*
 * Draws one card in the capture list in three modes, chosen by m_contractState. ShowContents is
 * the resting view: the maid info when there is no contract, otherwise the big or small contract
 * mark, with all buttons hidden. ShowContracts is the view for the card the player clicked: it
 * offers the big and small buttons, or a cancel button once a contract is set. ShowCatchResult
 * keeps the contract mark and adds a success or failure mark.
 */
using UnityEngine;

public class UIMaidInfoCatch : UIMaidInfo
{
    public Transform m_btnBigContract;
    public Transform m_btnSmallContract;
    public Transform m_btnCancelContract;
    public Transform m_ContractBigTrans;
    public Transform m_ContractSmallTrans;
    public Transform m_CatchSuccess;
    public Transform m_CatchFail;

    /// <summary>
    /// Starts with no contract. The menu controller sets it and reads it back both to build the
    /// request and to match the results.
    /// </summary>
    public E_MaidContract m_contractState = E_MaidContract.NoContract;

    //不显示契约内容。
    public override void ShowContents()
    {
        // Each branch sets all six objects, so switching states leaves nothing from the previous
        // view showing; any other state value leaves the objects as they were.
        if (m_contractState == E_MaidContract.NoContract)
        {
            m_maidInfoTrans.gameObject.SetActive(true);
            m_btnBigContract.gameObject.SetActive(false);
            m_btnSmallContract.gameObject.SetActive(false);
            m_btnCancelContract.gameObject.SetActive(false);
            m_ContractBigTrans.gameObject.SetActive(false);
            m_ContractSmallTrans.gameObject.SetActive(false);
        }
        else if (m_contractState == E_MaidContract.BigContract)
        {
            m_maidInfoTrans.gameObject.SetActive(false);
            m_btnBigContract.gameObject.SetActive(false);
            m_btnSmallContract.gameObject.SetActive(false);
            m_btnCancelContract.gameObject.SetActive(false);
            m_ContractBigTrans.gameObject.SetActive(true);
            m_ContractSmallTrans.gameObject.SetActive(false);
        }
        else if (m_contractState == E_MaidContract.SmallContract)
        {
            m_maidInfoTrans.gameObject.SetActive(false);
            m_btnBigContract.gameObject.SetActive(false);
            m_btnSmallContract.gameObject.SetActive(false);
            m_btnCancelContract.gameObject.SetActive(false);
            m_ContractBigTrans.gameObject.SetActive(false);
            m_ContractSmallTrans.gameObject.SetActive(true);
        }
    }

    public void ShowContracts()
    {
        // With no contract the info panel is swapped for the two contract buttons; the cancel
        // button appears only once a contract is chosen, next to its mark.
        if (m_contractState == E_MaidContract.NoContract)
        {
            m_maidInfoTrans.gameObject.SetActive(false);
            m_btnBigContract.gameObject.SetActive(true);
            m_btnSmallContract.gameObject.SetActive(true);
            m_btnCancelContract.gameObject.SetActive(false);
            m_ContractBigTrans.gameObject.SetActive(false);
            m_ContractSmallTrans.gameObject.SetActive(false);
        }
        else if (m_contractState == E_MaidContract.BigContract)
        {
            m_maidInfoTrans.gameObject.SetActive(false);
            m_btnBigContract.gameObject.SetActive(false);
            m_btnSmallContract.gameObject.SetActive(false);
            m_btnCancelContract.gameObject.SetActive(true);
            m_ContractBigTrans.gameObject.SetActive(true);
            m_ContractSmallTrans.gameObject.SetActive(false);
        }
        else if (m_contractState == E_MaidContract.SmallContract)
        {
            m_maidInfoTrans.gameObject.SetActive(false);
            m_btnBigContract.gameObject.SetActive(false);
            m_btnSmallContract.gameObject.SetActive(false);
            m_btnCancelContract.gameObject.SetActive(true);
            m_ContractBigTrans.gameObject.SetActive(false);
            m_ContractSmallTrans.gameObject.SetActive(true);
        }
    }

    public void ShowCatchResult(bool success)
    {
        // A card without a contract keeps its current panels here; the menu controller calls this
        // only for contracted cards.
        if (m_contractState == E_MaidContract.BigContract)
        {
            m_maidInfoTrans.gameObject.SetActive(false);
            m_btnBigContract.gameObject.SetActive(false);
            m_btnSmallContract.gameObject.SetActive(false);
            m_btnCancelContract.gameObject.SetActive(false);
            m_ContractBigTrans.gameObject.SetActive(true);
            m_ContractSmallTrans.gameObject.SetActive(false);
        }
        else if (m_contractState == E_MaidContract.SmallContract)
        {
            m_maidInfoTrans.gameObject.SetActive(false);
            m_btnBigContract.gameObject.SetActive(false);
            m_btnSmallContract.gameObject.SetActive(false);
            m_btnCancelContract.gameObject.SetActive(false);
            m_ContractBigTrans.gameObject.SetActive(false);
            m_ContractSmallTrans.gameObject.SetActive(true);
        }

        // Only the matching mark is switched on; neither mark is switched off here.
        if (success)
        {
            m_CatchSuccess.gameObject.SetActive(true);
        }
        else
        {
            m_CatchFail.gameObject.SetActive(true);
        }
    }
}
