/*
 * Fills a grid of UIMaidInfo slots from maid nodes or from raw MaidInfo arrays, resizing the grid
 * from m_prototype and padding extra slots with hints. Both setters rebuild m_maidInfoList and
 * m_maidNodeList, which GetMaidIDs and GetMaidInfos read back. ResetPosition springs the list to
 * the position recorded in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMaidList : MonoBehaviour
{
    public UIGrid m_maidGrid;
    public Transform m_prototype;

    public List<UIMaidInfo> m_maidInfoList = new List<UIMaidInfo>();
    public List<MaidSelNode> m_maidNodeList = new List<MaidSelNode>();

    private Vector3 m_localPos;

    void Awake()
    {
        // Recorded once so ResetPosition can spring the list back to its starting position.
        m_localPos = transform.localPosition;
    }

    public void SetMaids2(List<MaidSelNode> maidNodes, int maidCount)
    {
        m_maidInfoList.Clear();
        m_maidNodeList.Clear();

        int nodeCount = (maidNodes == null ? 0 : maidNodes.Count);
        // A non-positive count means one slot per node. With 3 nodes and maidCount 5 the grid gets
        // 5 slots and the last 2 show hints; with maidCount 2 only the first 2 nodes are shown and
        // listed.
        maidCount = maidCount <= 0 ? nodeCount : maidCount;
        Transform gridTrans = m_maidGrid.transform;
        gridTrans.SetChildCount(m_prototype, maidCount);
        for (int i = 0; i < maidCount; ++i)
        {
            Transform maidTrans = gridTrans.GetChild(i);
            maidTrans.gameObject.SetActive(true);
            UIMaidInfo infoCtrl = maidTrans.GetComponent<UIMaidInfo>();
            m_maidInfoList.Add(infoCtrl);

            if (i < nodeCount)
            {
                MaidSelNode node = maidNodes[i];
                // Only nodes placed in a slot enter m_maidNodeList, so the getters return exactly
                // the maids shown.
                m_maidNodeList.Add(node);
                infoCtrl.SetMaidInfo(node);
            }
            else
            {
                infoCtrl.SetMaidInfo(null);
            }
        }

        m_maidGrid.repositionNow = true;
    }

    public void SetMaids(MaidInfo[] maids, int maidCount)
    {
        m_maidInfoList.Clear();
        m_maidNodeList.Clear();

        int maidLength = (maids == null ? 0 : maids.Length);
        maidCount = maidCount <= 0 ? maidLength : maidCount;
        Transform gridTrans = m_maidGrid.transform;
        gridTrans.SetChildCount(m_prototype, maidCount);
        for (int i = 0; i < maidCount; ++i)
        {
            Transform maidTrans = gridTrans.GetChild(i);
            maidTrans.gameObject.SetActive(true);
            UIMaidInfo infoCtrl = maidTrans.GetComponent<UIMaidInfo>();
            m_maidInfoList.Add(infoCtrl);

            if (i < maidLength)
            {
                // Each raw MaidInfo gets a fresh node with default flags, so no slot starts
                // selected.
                MaidSelNode node = new MaidSelNode() { m_info = maids[i] };
                m_maidNodeList.Add(node);
                infoCtrl.SetMaidInfo(node);
            }
            else
            {
                infoCtrl.SetMaidInfo(null);
            }
        }

        m_maidGrid.repositionNow = true;
    }

    public long[] GetMaidIDs()
    {
        List<long> idList = new List<long>();
        foreach (MaidSelNode node in m_maidNodeList)
        {
            // Order follows the grid slots; hint slots add nothing.
            idList.Add(node.m_info.id);
        }
        return idList.ToArray();
    }

    public MaidInfo[] GetMaidInfos()
    {
        List<MaidInfo> maidList = new List<MaidInfo>();
        foreach (MaidSelNode node in m_maidNodeList)
        {
            maidList.Add(node.m_info);
        }
        return maidList.ToArray();
    }

    public void ResetPosition()
    {
        SpringPanel.Begin(gameObject, m_localPos, 1000f);
    }
}
