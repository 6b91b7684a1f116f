/*
 * Drives the bulletin window: Initialize keeps only bulletins whose date range covers the current
 * server time, selects the first one and fills the list widget. The selected node, found by its
 * m_isSelected flag in m_list.m_nodes, decides what the content, reward and jump areas show. The
 * click, reward and jump handlers all work from that same selected node. The reward path talks to
 * the server unless CKBulletinEditor.InEditor is set, in which case it only previews the
 * configured rewards locally.
 */
using CodeTitans.JSon;
using SimpleJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMenuBulletin : MenuRootController
{
    public UICKBulletinList m_list;
    public UITextureMessage m_content;
    public UIRichTextTable m_table;

    public GameObject m_contentObj;
    public GameObject m_emptyObj;

    public UIGrid m_butonGrid;
    public UIButtonCountdownController m_rewardCountdown;
    public GameObject m_btnRewardObj;
    public GameObject m_btnJumpObj;

    public void Initialize(List<CKBulletin> bulletinList)
    {
        List<CKBulletinNode> nodeList = new List<CKBulletinNode>();
        foreach (CKBulletin info in bulletinList)
        {
            // Only a begin date strictly later than now or an end date strictly earlier than now
            // drops a bulletin; one beginning tomorrow is skipped, while one whose end date equals
            // now exactly is kept.
            if (info.BeginDate > ServerTime.Now || info.EndDate < ServerTime.Now)
            {
                continue;
            }
            CKBulletinNode node = new CKBulletinNode()
            {
                m_id = info.id,
                m_info = info,
            };
            nodeList.Add(node);
        }
        // Selecting the first node gives UpdateContentView something to show; with no live
        // bulletins nothing is selected and the empty view appears instead.
        if (nodeList.Count > 0)
        {
            nodeList[0].m_isSelected = true;
        }
        m_list.SetNodes(nodeList.ToArray());

        UpdateContentView();
    }

    public void UpdateMenu()
    {
        UpdateList();
        UpdateContentView();
    }

    public void UpdateList()
    {
        m_list.UpdateNodes();
    }
    
    public void UpdateContentView()
    {
        // The selection is looked up on each call rather than cached, so flags changed by the
        // click handler are picked up.
        CKBulletinNode curNode = m_list.m_nodes.Find(x => x.m_isSelected);
        if (curNode != null)
        {
            m_contentObj.SetActive(true);
            m_emptyObj.SetActive(false);
            SetContent(curNode);
        }
        else
        {
            m_contentObj.SetActive(false);
            m_emptyObj.SetActive(true);
        }
    }

    void OnBulletinClicked(GameObject go)
    {
        UICKBulletinNode nodeBtn = go.GetComponent<UICKBulletinNode>();
        CKBulletinNode curNode = m_list.m_nodes.Find(x => x.m_isSelected);
        // Ignores objects without a node component and clicks on the bulletin that is already
        // selected, so the content is not rebuilt for nothing.
        if (nodeBtn == null || (curNode != null && nodeBtn.m_node.m_id == curNode.m_id))
        {
            return;
        }
        // The old flag is cleared before the new one is set, so at most one node is selected at a
        // time.
        if (curNode != null)
        {
            curNode.m_isSelected = false;
        }
        nodeBtn.m_node.m_isSelected = true;
        m_list.UpdateSelection();
        SetContent(nodeBtn.m_node);
    }

    void SetContent(CKBulletinNode node)
    {
        // The picture is loaded from the same resource folder as the bulletin list, with its
        // extension split off and passed separately.
        string picName = "../WWWLoad/BulletinRes/" + CKResMgr.RemoveFileExtension(node.m_info.picture);
        string picExt = CKResMgr.GetFileExtension(node.m_info.picture, true);
        m_content.SetContent(picName, picExt, node.m_info.headline, node.m_info.headSize, node.m_info.content, node.m_info.contentSize);

        // Visibility flags for the picture, headline and body rows; the body row is always shown.
        m_table.UpdateLayout(new bool[] { !string.IsNullOrEmpty(node.m_info.picture), !string.IsNullOrEmpty(node.m_info.headline), true });
        // Outside the editor the reward button is hidden when rewardID is not positive or the id
        // is in the read list; otherwise it is shown with a countdown ending five seconds from
        // now. In the editor it shows whenever a reward is set.
        if (node.m_info.rewardID > 0)
        {
            if (!CKBulletinEditor.InEditor)
            {
                if (Singleton<MenuBulletin>.ins.m_readBulletinList.Contains(node.m_info.id))
                {
                    m_btnRewardObj.SetActive(false);
                }
                else
                {
                    m_btnRewardObj.SetActive(true);
                    m_rewardCountdown.m_endDate = ServerTime.Now.AddSeconds(5);
                }
            }
            else
            {
                m_btnRewardObj.SetActive(true);
            }
        }
        else
        {
            m_btnRewardObj.SetActive(false);
        }
        if (!MenuBulletin.IsNull(node.m_info.menuName))
        {
            m_btnJumpObj.SetActive(true);
        }
        else
        {
            m_btnJumpObj.SetActive(false);
        }
    }

    void OnClose()
    {
        // In the editor, closing is ignored so the preview stays open.
        if (!CKBulletinEditor.InEditor)
        {
            Unload();
            Singleton<MenuAnnounce>.ins.Hide();
        }
    }

    void OnReward()
    {
        CKBulletinNode curNode = m_list.m_nodes.Find(x => x.m_isSelected);
        if (curNode == null)
        {
            return;
        }
        // The reward must exist in the static bulletinRewards table even on the server path; a
        // missing entry stops before any request is sent.
        CKRewardConfigure rewardConf = StaticConfigure.ins.bulletinRewards.Find(x => x.id == curNode.m_info.rewardID);
        if (rewardConf == null)
        {
            return;
        }
        if (!CKBulletinEditor.InEditor)
        {
            // The profile is backed up before the request so that GetRewards can compare it with
            // the changed profile in the reply.
            ProfileInfo oldProfile = CKReward.ProfileBackup(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile);
            JsonObject reqData = new JsonObject();
            reqData.Add("billboard_id", curNode.m_info.id);
            MonoSingleton<WWWConnect>.ins.Request("area.billboardHandler.requestGetBillboardReward", reqData, E_SignalType.OnPlayerChange, (data) =>
                {
                    if (data.StandardErrorHandler(null))
                    {
                        return;
                    }

                    List<CKReward> rewards = CKReward.GetRewards(oldProfile, data);
                    Singleton<MenuReward>.ins.Show(rewards);

                    // The id is recorded locally after success so the list and the button reflect
                    // the claim without another server call.
                    Singleton<MenuBulletin>.ins.m_readBulletinList.Add(curNode.m_info.id);
                    UpdateList();
                    m_btnRewardObj.SetActive(false);
                }
            );
        }
        else
        {
            CKDebug.LogWarning(rewardConf.id + " " + rewardConf.titleID);
            Singleton<MenuReward>.ins.Show(rewardConf.RewardList);
        }
    }

    void OnJump()
    {
        CKBulletinNode curNode = m_list.m_nodes.Find(x => x.m_isSelected);
        if (curNode == null)
        {
            return;
        }
        // menuName must spell an E_MenuName member exactly for the parse to succeed.
        MenuBulletin.E_MenuName menu = (MenuBulletin.E_MenuName)Enum.Parse(typeof(MenuBulletin.E_MenuName), curNode.m_info.menuName);
        if (!CKBulletinEditor.InEditor)
        {
            Singleton<MenuBulletin>.ins.OpenMenu(menu);
        }
        else
        {
            CKDebug.LogWarning(menu.ToString());
        }
    }
}
