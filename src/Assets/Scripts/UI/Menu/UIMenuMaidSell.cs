/*
 * Holds the sell variant of the maid list and row. The list clears excluded entries to null, a row
 * with no node shows a hint, and a selected row shows a remove button. The ID and info getters
 * skip null slots, and MenuMaidSell opens its controller in Sell mode.
 */
using System.Collections.Generic;

using UnityEngine;

public class UIMaidSellList : UIMaidSelList
{
    public override void UpdateList()
    {
        // Excluded nodes are nulled in m_nodes, so GetMaidIDs and GetMaidInfos leave them out.
        for (int i = 0; i < m_nodes.Length; i++)
        {
            if (m_nodes[i] != null && m_nodes[i].m_isExcluded)
                m_nodes[i] = null;
        }

        foreach (var uiNode in m_dynamicItems)
        {
            // Rows also drop excluded nodes before redrawing, so they show the hint; the cast
            // expects every dynamic item to be a UIMaidSelNode.
            UIMaidSelNode uiNode_ = uiNode as UIMaidSelNode;
            if (uiNode_.m_node != null && uiNode_.m_node.m_isExcluded)
                uiNode_.m_node = null;

            uiNode_.UpdateNode();
        }
    }

    public long[] GetMaidIDs()
    {
        List<long> result = new List<long>();

        foreach (var node in m_nodes)
        {
            if (node == null)
                continue;

            result.Add(node.m_info.id);
        }

        return result.ToArray();
    }

    public MaidInfo[] GetMaidInfos()
    {
        List<MaidInfo> result = new List<MaidInfo>();

        foreach (var node in m_nodes)
        {
            if (node == null)
                continue;

            result.Add(node.m_info);
        }

        return result.ToArray();
    }
}

public class MaidSellNode : MaidSelNode
{
}

public class UIMaidSellNode : UIMaidSelNode
{
    public Transform m_contentTrans;

    public Transform m_hintTrans;

    public Transform m_maidInfoTrans;

    public Transform m_btnRemoveTrans;

    public override void UpdateNode()
    {
        // A null or excluded node shows only the hint.
        if (m_node == null || m_node.m_isExcluded)
        {
            m_contentTrans.gameObject.SetActive(false);
            m_hintTrans.gameObject.SetActive(true);
        }
        else
        {
            m_contentTrans.gameObject.SetActive(true);
            m_hintTrans.gameObject.SetActive(false);
            base.UpdateNode();

            // Selected rows swap the info panel for the remove button.
            if (m_node.m_isSelected)
            {
                ShowRemove();
            }
            else
            {
                ShowContents();
            }
        }
    }

    public virtual void ShowContents()
    {
        if (m_contentTrans != null)
            m_contentTrans.gameObject.SetActive(true);

        if (m_hintTrans != null)
            m_hintTrans.gameObject.SetActive(false);

        if (m_maidInfoTrans != null)
            m_maidInfoTrans.gameObject.SetActive(true);

        if (m_btnRemoveTrans != null)
            m_btnRemoveTrans.gameObject.SetActive(false);
    }

    public void ShowRemove()
    {
        if (m_contentTrans != null)
            m_contentTrans.gameObject.SetActive(true);

        if (m_hintTrans != null)
            m_hintTrans.gameObject.SetActive(false);

        if (m_maidInfoTrans != null)
            m_maidInfoTrans.gameObject.SetActive(false);

        if (m_btnRemoveTrans != null)
            m_btnRemoveTrans.gameObject.SetActive(true);
    }
}

public class MenuMaidSell : MenuBase<MenuMaidSell>
{
    UIMenuMaidSell m_menuCtrl;

    public static bool OpenMenu(string param)
    {
        Singleton<MenuMaidSell>.ins.Show();
        return true;
    }

    public void Show()
    {
        base.Show(true);

        // On each Show, the controller is cast to UIMenuMaidSell and initialized with the Sell
        // type.
        m_menuCtrl = this.Controller as UIMenuMaidSell;
        m_menuCtrl.Initialize(E_MaidDisintegrateType.Sell);
    }
}
