/*
 * Root component of a loaded menu. Hide and Unload are forwarded to the owning MenuBase when one
 * has registered itself here, and otherwise go to MenuManager for this transform directly. It also
 * creates its own full-screen collider once for input blocking.
 */
using UnityEngine;

public abstract class MenuRootController : MonoBehaviour 
{
    protected IMenuInterface m_menuBase;
    public IMenuInterface MenuBase
    {
        get { return m_menuBase; }
        set { m_menuBase = value; }
    }
	private Transform m_fullScreenColliderTrans = null;

	public virtual void Hide()
    {
        if (MenuBase != null)
        {
            MenuBase.Hide();
        }
        else
        {
            MenuManager.ins.HideMenu(this.transform);
        }
    }

    public virtual void Unload()
    {
        if (MenuBase != null)
        {
            MenuBase.Unload();
        }
        else
        {
            MenuManager.ins.UnloadMenu(this.transform);
        }
    }

	/// <summary>
	/// 设告诉当前Menu上的捕获按键事件
	/// </summary>	
	public void SetBlockInput(bool flag)
	{
		if (flag)
		{
			if (m_fullScreenColliderTrans == null)
			{
				m_fullScreenColliderTrans = MenuManager.CreateFullScreenCollider(this.transform);
				m_fullScreenColliderTrans.localPosition = new Vector3(0f, 0f, -90f);
			}
			m_fullScreenColliderTrans.gameObject.SetActive(true);
		}
		else if (m_fullScreenColliderTrans != null)
		{
			m_fullScreenColliderTrans.gameObject.SetActive(false);
		}
	}
}
