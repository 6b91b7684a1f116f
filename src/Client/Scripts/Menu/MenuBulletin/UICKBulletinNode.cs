/*
 * Fills one bulletin list row from a CKBulletinNode: icon, title, an unread marker and a selection
 * highlight. SetNode stores the node and redraws everything, while UpdateSelection refreshes only
 * the highlight.
 */
using UnityEngine;

public class UICKBulletinNode : UICKListItem<CKBulletinNode>
{
	public	UITexture		m_texIcon;
	public	UILabel			m_lbTitle;
    public  UILabel         m_lbNew;
    public  UISprite        m_spLight;

	public UICKBulletinNode()
	{
        
	}

    public override void SetNode(CKBulletinNode node)
	{
        m_node = node;
        m_initialized = true;
		UpdateNode();
    }

    public void UpdateNode()
    {
        if (string.IsNullOrEmpty(m_node.m_info.icon))
        {
            m_texIcon.enabled = false;
        }
        else
        {
            m_texIcon.enabled = true;

            // The icon name is split into the name without its extension and the extension, then
            // loaded from the BulletinRes folder; an empty icon hides the texture instead.
            string texPath = "../WWWLoad/BulletinRes/" + CKResMgr.RemoveFileExtension(m_node.m_info.icon);
            string fileExtension = CKResMgr.GetFileExtension(m_node.m_info.icon, true);
            UIDynamicIcon.SetTexture(m_texIcon, texPath, fileExtension);
            
        }

        m_lbTitle.cachedTransform.localScale = new Vector3(26f, 26f, 1f);
        m_lbTitle.text = m_node.m_info.title;
        // The unread marker is hidden while editing bulletins or once this id is in the read list.
        if (CKBulletinEditor.InEditor || Singleton<MenuBulletin>.ins.m_readBulletinList.Contains(m_node.m_info.id))
        {
            m_lbNew.enabled = false;
        }
        else
        {
            m_lbNew.enabled = true;
        }

        UpdateSelection();
    }

    public void UpdateSelection()
    {
        m_spLight.enabled = m_node.m_isSelected;
    }
}
