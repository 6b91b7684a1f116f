/*
 * Shows one gacha banner from its UI configuration, loading the picture as .jpg only when a
 * picture name is set. A click opens a dynamic message built from the configured prefab name, when
 * one is set.
 */
using UnityEngine;

/// <summary>
/// 扭蛋界面的一个活动横幅：图片、标题、说明，点击打开活动详情
/// </summary>
public class UIGachaBannerNode : UICKListItem<GachaBannerNode>
{
    public UITexture m_texBanner;
    public UILabel m_lbTitle;
    public UILabel m_lbContent;

    public override void SetNode(GachaBannerNode node)
    {
        m_node = node;
        m_initialized = true;

        GachaUIConfigure conf = m_node.m_conf;
        if (!string.IsNullOrEmpty(conf.picture))
        {
            UIDynamicBanner.SetTexture(m_texBanner, conf.picture, ".jpg");
        }
        m_lbTitle.text = Localization.instance.Get(conf.title);
        m_lbContent.text = Localization.instance.Get(conf.content);
    }

    void OnClick()
    {
        if (m_node != null && !string.IsNullOrEmpty(m_node.m_conf.prefabName))
        {
            Singleton<MenuDynamicMessage>.ins.Show(m_node.m_conf.prefabName);
        }
    }
}
