/*
 * Gives each menu type one shared instance that loads its menu prefab through MenuManager the
 * first time it is shown, then reuses the loaded root transform. Show loads synchronously, while
 * AsyncShow loads through CKResCache and reports success to a callback. Both attach the root's
 * MenuRootController back to this instance, and for full-screen modal menus both disable the
 * UIPanels of the menus beneath it. Hide keeps the transform for the next Show, but Unload passes
 * it to MenuManager.UnloadMenu and clears it, so the next Show loads it again.
 */
using UnityEngine;
using System;

public abstract class MenuBase<T> : Singleton<T>, IMenuInterface where T : class, new()
{
	protected bool m_isShown = false;
	protected bool m_isModal = false;
	/// <summary>
	/// Set only while AsyncShow waits for its resource, so a second call in that window returns
	/// without ever invoking its onShown.
	/// </summary>
	protected bool m_isLoading = false;
    /// <summary>
    /// Layer passed to every MenuManager call; it must be set through SetLayer before Show or
    /// AsyncShow for the menu to go to a chosen layer.
    /// </summary>
    protected E_ModalLayer m_curLayer;
	protected Transform m_menuTrans;
	protected MenuRootController m_controller;
	/// <summary>
	/// Cached per menu so repeated BlockInput calls reuse one collider instead of asking
	/// MenuManager for another.
	/// </summary>
	protected Transform m_fullScreenColliderTrans;

	public bool IsShown
	{
		get
		{
			// Requires a root transform as well as the flag; Unity's overloaded null check also
			// makes a destroyed root count as not shown.
			return m_isShown && m_menuTrans != null;
		}
	}

    public void SetLayer(E_ModalLayer layer)
    {
        m_curLayer = layer;
    }

    public virtual string MenuName
	{
		get
		{
			// Also the prefab name handed to LoadMenu and LoadDynMenu, and the suffix of the "UI"
			// + MenuName component added after an async load.
			return typeof(T).Name;
		}
	}

	public virtual MenuRootController Controller
	{
		get { return m_controller; }
		set { m_controller = value; }
	}

	public virtual bool IsFullScreen
	{
		// Defaults to true, so every modal show disables the menus below unless a subclass
		// overrides this.
		get { return true; }
	}

    public virtual void Show(bool isModal)
    {
		// Hiding first lets a repeated Show redo the modal bookkeeping: Hide re-enables the menus
		// below, and the end of this method disables them again.
		if (IsShown)
		{
			Hide();
		}
		m_isShown = true;
		m_isModal = isModal;

		if (m_menuTrans != null)
		{
			MenuManager.ins.ShowMenu(m_menuTrans, m_isModal, m_curLayer);
		}
		else
		{
			m_menuTrans = MenuManager.ins.LoadMenu(MenuName, m_isModal, m_curLayer);
		}

		// Init menu controller
		if (m_menuTrans != null)
		{
			// Looked up again on each show because Hide and Unload set Controller to null.
			Controller = m_menuTrans.GetComponent<MenuRootController>();
		}

		if (Controller != null)
		{
			Controller.MenuBase = this;
		}

		// Non-modal or non-full-screen menus leave the menus below untouched.
		if (m_isModal && IsFullScreen)
		{
			SetActiveAdjacentBelow(false);
		}
    }

    public void AsyncShow(bool isModal, Action<bool> onShown)
    {
        if (m_isLoading)
        {
            return;
        }
		m_isLoading = true;

        if (IsShown)
        {
            Hide();
        }
		// m_isShown is not set until the menu is ready, so IsShown stays false while the load is
		// pending.
		m_isModal = isModal;

        if (m_menuTrans != null)
        {
            MenuManager.ins.ShowMenu(m_menuTrans, m_isModal, m_curLayer);
            Controller = m_menuTrans.GetComponent<MenuRootController>();
            if (Controller != null)
            {
                Controller.MenuBase = this;
            }
            m_isLoading = false;
            m_isShown = true;
            if (m_isModal && IsFullScreen)
            {
                SetActiveAdjacentBelow(false);
            }
            if (onShown != null)
            {
                onShown(true);
            }
        }
        else
        {
 		    CKResCache.ins.LoadDynMenu(MenuName, (res) => {
				// Cleared before any other step, so a failed load still allows a later AsyncShow
				// to retry.
				m_isLoading = false;
                var menuPrefrab = res.m_obj as GameObject;
                m_menuTrans = MenuManager.ins.LoadMenu(menuPrefrab, m_isModal, m_curLayer);
                if (m_menuTrans == null)
                {
                    if (onShown != null)
                    {
                        onShown(false);
                    }
                    return;
                }

                // Adds a component by type name, e.g. "UIShopMenu" for MenuName "ShopMenu", before
                // the controller lookup below.
                m_menuTrans.gameObject.AddComponent("UI" + MenuName);
                // Init menu controller
                Controller = m_menuTrans.GetComponent<MenuRootController>();
                if (Controller != null)
				{
					Controller.MenuBase = this;

					// If a required [UIComponent] field cannot be filled, the menu stays loaded
					// with m_isShown false and the callback gets false.
					if (!UIComponentAttribute.InitComponents(m_menuTrans.gameObject, Controller))
					{
						Debug.LogError("Not all fields initialized: " + Controller.GetType().Name, m_menuTrans.gameObject);
						if (onShown != null)
						{
							onShown(false);
						}
						return;
					}
				}

				m_isShown = true;

				if (m_isModal && IsFullScreen)
				{
					SetActiveAdjacentBelow(false);
				}

				if (onShown != null)
				{
					onShown(true);
				}
            });
        }
    }

	/// <summary>
	/// 设告诉当前Menu上的捕获按键事件
	/// </summary>	
	public void SetBlockInput(bool flag)
	{
		// There is nothing to cover before the menu root exists.
		if (m_menuTrans == null)
		{
			return;
		}

		if (flag)
		{
			if (m_fullScreenColliderTrans == null)
			{
				m_fullScreenColliderTrans = MenuManager.ins.GetFullScreenCollider(m_menuTrans);
				// The collider is pushed to local z -90 relative to the menu root.
				m_fullScreenColliderTrans.localPosition = new Vector3(0f, 0f, -90f);
			}
			m_fullScreenColliderTrans.gameObject.SetActive(true);
		}
		else if (m_fullScreenColliderTrans != null)
		{
			m_fullScreenColliderTrans.gameObject.SetActive(false);
		}
	}

	public void BlockInput()
	{
		SetBlockInput(true);
	}

	public void OpenInput()
	{
		SetBlockInput(false);
	}

    public void SetActiveBelow(bool flag)
    {
        if (m_menuTrans == null)
        {
            return;
        }

        // Unlike SetActiveAdjacentBelow, this deactivates whole GameObjects of every menu
        // MenuManager lists below this one in the layer.
        var rootTransList = MenuManager.ins.GetMenusBelow(m_menuTrans, m_curLayer);
        foreach (var root in rootTransList)
        {
            root.gameObject.SetActive(flag);
        }
    }

    public void SetActiveAdjacentBelow(bool flag)
    {
        if (m_menuTrans == null)
        {
            return;
        }

		// When re-enabling, another menu reported as the layer's top full-screen menu still covers
		// the ones below, so they stay disabled.
		if (flag)
		{
			var topMenu = MenuManager.ins.GetTopFullScreenMenu(m_curLayer);
			if (topMenu != null && topMenu != m_menuTrans)
			{
				return;
			}
		}

        // Only menus down to the next full-screen one are toggled. Each root gets OnResumed on
        // both enable and disable, and DontRequireReceiver lets roots without a handler ignore it.
        var rootTransList = MenuManager.ins.GetMenusBelowUntilFullScreen(m_menuTrans, m_curLayer);
        foreach (var root in rootTransList)
        {
            var uiPanelList = root.GetComponentsInChildren<UIPanel>();
            for (int i = 0; i < uiPanelList.Length; i++)
            {
                uiPanelList[i].enabled = flag;
            }

			root.SendMessage("OnResumed", SendMessageOptions.DontRequireReceiver);
        }
    }

    //Prototype effect
    public virtual void FadeIn()
    {
        if (Controller == null)
        {
            return;
        }

        // Input stays blocked during the 0.2 s scale from half size to full size and is reopened
        // when the tween finishes.
        BlockInput();
        Transform tarTransform = Controller.transform;
        tarTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
        TweenScale tweenScale = TweenScale.Begin(tarTransform.gameObject, 0.2f, Vector3.one);
        tweenScale.onFinished = (UITweener x) => {
            OpenInput();
        };

        // Each panel with nonzero alpha is set to 0 and tweened back to its previous alpha, e.g.
        // 0.8 goes 0 → 0.8 over 0.2 s; panels already at 0 stay hidden.
        UIPanel[] furpanels = tarTransform.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < furpanels.Length; ++i)
        {
            if (furpanels[i].alpha != 0)
            {
                float old = furpanels[i].alpha;
                furpanels[i].alpha = 0;
                TweenAlpha.Begin(furpanels[i].cachedGameObject, 0.2f, old);
            }
        }
    }

    //Prototype effect
    public virtual void FadeOut()
    {
        if (Controller == null)
        {
            return;
        }

        // Input is blocked and the menu shrinks to half size over 0.2 s, then Unload runs on
        // finish rather than Hide, so the menu must load again next time.
        BlockInput();
		Transform tarTransform = Controller.transform;
        TweenScale tweenScale = TweenScale.Begin(tarTransform.gameObject, 0.2f, new Vector3(0.5f, 0.5f, 1f));
        tweenScale.onFinished = (UITweener x) => {
            Unload();
        };
        
        UIPanel[] furpanels = tarTransform.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < furpanels.Length; ++i)
        {
            if (furpanels[i].alpha != 0)
            {
                TweenAlpha.Begin(furpanels[i].cachedGameObject, 0.2f, 0);
            }
        }
    }
	public virtual void Hide()
	{
		if (!IsShown)
		{
			return;
		}

		m_isShown = false;

		// The menus below are restored before this menu is handed to HideMenu.
		if (m_isModal && IsFullScreen)
		{
			SetActiveAdjacentBelow(true);
		}
		if (m_menuTrans != null)
		{
			MenuManager.ins.HideMenu(m_menuTrans);
		}
		Controller = null;
	}

	public virtual void Unload()
	{
		// Unlike Hide, this runs even when the menu is not shown.
		m_isShown = false;

		if (m_isModal && IsFullScreen)
		{
			SetActiveAdjacentBelow(true);
		}

		if (m_menuTrans != null)
		{
			MenuManager.ins.UnloadMenu(m_menuTrans);
			// Clearing the reference forces the next Show or AsyncShow to load the prefab again.
			m_menuTrans = null;
		}

		Controller = null;
	}
}
