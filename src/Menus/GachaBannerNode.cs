using System;

/// <summary>
/// 扭蛋界面的活动横幅
/// </summary>
[Serializable]
public class GachaBannerNode : CKListNode
{
    public GachaUIConfigure m_conf;
}
