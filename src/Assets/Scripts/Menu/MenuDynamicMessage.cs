/// <summary>
/// 动态加载的通用消息窗口
/// </summary>
public class MenuDynamicMessage : MenuBase<MenuDynamicMessage>
{
    public UIMenuDynamicMessage m_menuCtrl;

    public override bool IsFullScreen
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Shows the window and has the controller load the named prefab with no callback for the
    /// created instance.
    /// </summary>
    public void Show(string prefabName)
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuDynamicMessage;
        m_menuCtrl.Initialize(prefabName, null);
    }
    
    /// <summary>
    /// 函数名错误,实际上是TextureMessage格式
    /// </summary>
    /// <param name="size">和content配置的换行数有关,一般字数都写足</param>
    public void Show(string textureName, string formatName, string title, string content, float size)
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuDynamicMessage;
        // The callback runs only after the prefab loads and is instantiated; if the instance lacks
        // UITextureMessage, the content is simply not set.
        m_menuCtrl.Initialize("TextureMessage", (trans) =>
        {
            UITextureMessage m_dynUI = trans.GetComponent<UITextureMessage>();
            if (m_dynUI == null)
            {
                return;
            }
            m_dynUI.SetContent(textureName, formatName, title, 0f, content, size);
        });
    }
}
