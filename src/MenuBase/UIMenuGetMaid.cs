/*
 * Lists maids built from card ids. The first one is shown in the details panel, and a clicked
 * entry is highlighted and detailed. Back unloads the menu.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIMenuGetMaid : MenuRootController
{
    public UIMaidList m_maidList;
    public UIMaidDetails m_maidDetails;

    public void Initialize(int[] maidCardIDs)
    {
        MaidInfo[] maids = new MaidInfo[maidCardIDs.Length];
        for (int i = 0; i < maidCardIDs.Length; ++i)
        {
            // Ids are positions starting at 1: cards [305, 12] become maids 1 and 2 with those
            // config ids.
            maids[i] = new MaidInfo() { id = i + 1, configid = maidCardIDs[i] };
        }

        m_maidList.SetMaids(maids, 0);

        UIMaidInfo magiInfo = null;
        // Keeps the first entry of the list; later entries are ignored.
        foreach (var info in m_maidList.m_maidInfoList)
        {
            if (magiInfo == null)
            {
                magiInfo = info;
            }
        }

        m_maidDetails.SetMaid(magiInfo.m_maidNode);
    }

    void OnMaidClicked(GameObject go)
    {
        UIMaidInfoCatch mInfo = go.GetComponent<UIMaidInfoCatch>();
        mInfo.PlayHighlight();
        m_maidDetails.SetMaid(mInfo.m_maidNode);
    }

    void OnBack(GameObject go)
    {
        Unload();
    }
}
