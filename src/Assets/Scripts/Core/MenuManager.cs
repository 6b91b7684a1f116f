/*
 * Owns the NGUI stage that every menu is parented under and stacks menus by setting their local z.
 * On awake it builds the stage and a "Menus" container. LoadMenu instantiates a prefab's menu root
 * into that container, and modal menus are kept in one list per E_ModalLayer whose order gives
 * their depth. AddModalMenu and RemoveModalMenu keep list order and z in step, then reposition a
 * shared collider just under the topmost modal. The Get* queries read those lists, while OnPress
 * and OnClick react to the NGUI events this object receives as generic event handler.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class MenuManager : MonoSingleton<MenuManager>
{
    private const string MENU_PREFABS_FOLDER = "MenuPrefabs/";
    private const int MAX_MODAL_COUNT = 20;
    public const int MENU_INTERVAL = -100;
    public const int MODAL_COLLIDER_DEPTH = 10;
    /// <summary>
    /// Base z per layer, indexed by (int)E_ModalLayer; modal k (0-based) in layer i sits at
    /// m_layerDepth[i] + MENU_INTERVAL * (k + 1), e.g. the third modal in the layer at index 1 gets
    /// -2000 - 300 = -2300, and a layer holding MAX_MODAL_COUNT (20) modals reaches exactly the
    /// next layer's base.
    /// </summary>
    private int[] m_layerDepth = new int[] { 0, -2000, -4000 };
    private UIRoot m_stageRoot;
    private Camera m_stageCamera;
    private UIPanel m_topPanel;
    private Transform m_menuRootTrans;
    /// <summary>
    /// Collider instance moved by UpdateModalColliderDepth; created on the first AddModalMenu.
    /// </summary>
    private Transform m_modalColliderTrans;
    /// <summary>
    /// Inactive template that GetFullScreenCollider clones; built lazily on first use.
    /// </summary>
    private Transform m_fullScreenColliderTrans;
    /// <summary>
    /// One list per modal layer in stacking order: later entries were added later and sit at more
    /// negative z.
    /// </summary>
    private List<Transform>[] m_modalMenuTranses;
    public UIRoot StageRoot
    {
        get { return m_stageRoot; }
    }
    public Camera StageCamera
    {
        get { return m_stageCamera; }
    }
    /// <summary>
    /// These three fields point to the same list objects as m_modalMenuTranses, so changes through
    /// either are seen by both; Clear in UnloadAllMenus keeps them valid.
    /// </summary>
    public List<Transform> m_normalModalMenus;
    public List<Transform> m_topModalMenus;
    public List<Transform> m_systemModalMenus;
    protected override void OnAwake()
    {
        // All menus and colliders end up under this instantiated stage, so it must exist before
        // any LoadMenu.
        GameObject prefab = Resources.Load(MENU_PREFABS_FOLDER + "CommonStage") as GameObject;
        Transform stageTrans = (Instantiate(prefab) as GameObject).transform;
        stageTrans.gameObject.name = "CommonStage";
        stageTrans.parent = CachedTrans;

        m_stageRoot = stageTrans.GetComponent<UIRoot>();
        m_stageCamera = stageTrans.GetComponentInChildren<Camera>();
        m_topPanel = stageTrans.GetComponentInChildren<UIPanel>();
        // Makes NGUI send its events to this object as well, which is how OnPress and OnClick
        // below receive input anywhere on the stage.
        UICamera.genericEventHandler = base.gameObject;

        m_menuRootTrans = new GameObject("Menus").transform;
        m_menuRootTrans.parent = stageTrans;
        m_menuRootTrans.localScale = Vector3.one;
        m_menuRootTrans.gameObject.layer = stageTrans.gameObject.layer;

        // Exactly three lists; RemoveModalMenu, UpdateModalColliderDepth and UnloadAllMenus
        // iterate E_ModalLayer.SIZE entries of this array.
        m_modalMenuTranses = new List<Transform>[3] { 
            new List<Transform>(),
            new List<Transform>(),
            new List<Transform>()
        };
        m_normalModalMenus = m_modalMenuTranses[(int)E_ModalLayer.Normal];
        m_topModalMenus = m_modalMenuTranses[(int)E_ModalLayer.Top];
        m_systemModalMenus = m_modalMenuTranses[(int)E_ModalLayer.System];
    }

    /// <summary>
    /// Returns the modals added to the layer before menuTrans, in list order, i.e. those beneath it
    /// in the stack; if menuTrans is not in that layer's list the result is empty rather than the
    /// whole list.
    /// </summary>
    public List<Transform> GetMenusBelow(Transform menuTrans, E_ModalLayer layer)
    {
        List<Transform> menus = new List<Transform>();

        List<Transform> curModals = m_modalMenuTranses[(int)layer];
        bool isSelfModal = false;
        foreach (Transform trans in curModals)
        {
            if (trans == menuTrans)
            {
                isSelfModal = true;
                break;
            }
            else
            {
                menus.Add(trans);
            }
        }

        if (isSelfModal)
        {
            return menus;
        }
        else
        {
            return new List<Transform>();
        }
    }

    /// <summary>
    /// Sorts a copy by z descending (bottom of stack first) and returns the entry just before
    /// menuTrans: with A at -100, B at -200, C at -300, asking for C gives B. It returns null when
    /// menuTrans is the bottom one, and the last entry when menuTrans is not in the layer.
    /// </summary>
    public Transform GetMenuBelow(Transform menuTrans, E_ModalLayer layer)
    {
        Transform ret = null;
        List<Transform> curModals = new List<Transform>(m_modalMenuTranses[(int)layer]);
        curModals.Sort((Transform x, Transform y) => (int)(y.localPosition.z - x.localPosition.z));
        foreach (Transform trans in curModals)
        {
            if (trans == menuTrans)
            {
                break;
            }
            else
            {
                ret = trans;
            }
        }

        return ret;
    }

    /// <summary>
    /// Sorts a copy by z ascending, putting the topmost modal first, and returns the first whose
    /// MenuBase reports IsFullScreen, or null; with C at -300, B at -200 (full screen), A at -100,
    /// the scan visits C, then returns B.
    /// </summary>
    public Transform GetTopFullScreenMenu(E_ModalLayer layer)
    {
        Transform ret = null;
        List<Transform> curModals = new List<Transform>(m_modalMenuTranses[(int)layer]);
        curModals.Sort((Transform x, Transform y) => (int)(x.localPosition.z - y.localPosition.z));
        foreach (Transform trans in curModals)
        {
            MenuRootController mrc = trans.GetComponent<MenuRootController>();
            if (mrc.MenuBase.IsFullScreen)
            {
                ret = trans;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Walks the layer top-down, skips everything up to and including menuTrans, then collects the
    /// menus beneath it and stops after the first full-screen one, which is included. For a stack
    /// D, C, B, A from the top with B full screen, asking for D yields C, B; if menuTrans is absent
    /// nothing is collected.
    /// </summary>
    public List<Transform> GetMenusBelowUntilFullScreen(Transform menuTrans, E_ModalLayer layer)
    {
        List<Transform> menus = new List<Transform>();

        List<Transform> curModals = new List<Transform>(m_modalMenuTranses[(int)layer]);
        curModals.Sort((Transform x, Transform y) => (int)(x.localPosition.z - y.localPosition.z));

        bool below = false;
        foreach (Transform trans in curModals)
        {
            if (trans == menuTrans)
            {
                below = true;
                continue;
            }

            if (!below)
            {
                continue;
            }

            menus.Add(trans);

            MenuRootController mrc = trans.GetComponent<MenuRootController>();
            if (mrc.MenuBase.IsFullScreen)
            {
                break;
            }
        }

        return menus;
    }

    public Transform LoadMenu(string menuName, bool isModal, E_ModalLayer layer)
    {
        // The cap is checked before loading, so nothing is loaded or instantiated once the layer
        // already holds 20 modals.
        if (isModal && m_modalMenuTranses[(int)layer].Count >= MAX_MODAL_COUNT)
        {
            Debug.LogError("Cannot show more than " + MAX_MODAL_COUNT + " modal menus simultaneously.");
            return null;
        }
        GameObject prefab = Resources.Load(MENU_PREFABS_FOLDER + menuName, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Menu prefab not found: " + menuName);
            return null;
        }
        return InstantiateMenuPrefab(prefab, isModal, layer);
    }

    /// <summary>
    /// Same flow as the name-based overload for an already loaded prefab; the cap check runs before
    /// the null check.
    /// </summary>
    public Transform LoadMenu(GameObject menuPrefab, bool isModal, E_ModalLayer layer)
    {
        if (isModal && m_modalMenuTranses[(int)layer].Count >= MAX_MODAL_COUNT)
        {
            Debug.LogError("Cannot show more than " + MAX_MODAL_COUNT + " modal menus simultaneously.");
            return null;
        }
        if (menuPrefab == null)
        {
            Debug.LogError("Menu prefab is null");
            return null;
        }
        return InstantiateMenuPrefab(menuPrefab, isModal, layer);
    }

    public void ShowMenu(Transform menuTrans, bool isModal, E_ModalLayer layer)
    {
        // For a modal, AddModalMenu appends it and gives it the topmost z; GetComponentsInChildren
        // here returns only panels on active objects, which are then enabled.
        menuTrans.gameObject.SetActive(true);
        if (isModal)
        {
            AddModalMenu(menuTrans, (int)layer);
            UIPanel[] panels = menuTrans.GetComponentsInChildren<UIPanel>();
            for (int i = 0; i < panels.Length; ++i)
            {
                panels[i].enabled = true;
            }
        }
        else
        {
            // Non-modal menus in a layer all share the layer's base z.
            SetDepth(menuTrans, m_layerDepth[(int)layer]);
        }
    }

    public void HideMenu(Transform menuTrans)
    {
        // Unregistering before deactivating repacks the remaining modals' z and moves the
        // collider; a non-modal menu is not found and nothing else changes.
        RemoveModalMenu(menuTrans);
        menuTrans.gameObject.SetActive(false);
    }

    public void UnloadMenu(Transform menuTrans)
    {
        RemoveModalMenu(menuTrans);
        // Destroy is deferred to the end of the frame, but the menu has already left the modal
        // lists, so later queries this frame no longer see it.
        Destroy(menuTrans.gameObject);
    }

    /// <summary>
    /// Acts only on menus in the modal lists: they are copied out and every list cleared first, so
    /// any RemoveModalMenu triggered while handling Unload finds nothing to repack. With
    /// DontRequireReceiver, a menu lacking an Unload method leaves the lists but stays in the
    /// scene.
    /// </summary>
    public void UnloadAllMenus()
    {
        int count = (int)E_ModalLayer.SIZE;
        List<Transform> lll = new List<Transform>();
        for (int i = 0; i < count; ++i)
        {
            for (int j = 0; j < m_modalMenuTranses[i].Count; ++j)
            {
                Transform trans = m_modalMenuTranses[i][j];
                if (trans != null)
                {
                    lll.Add(trans);
                }
            }
            m_modalMenuTranses[i].Clear();
        }
        foreach (Transform trans in lll)
        {
            trans.SendMessage("Unload", SendMessageOptions.DontRequireReceiver);
        }

        // With every list empty this places the collider at 0 + 0 + 10 = 10.
        UpdateModalColliderDepth();
    }

    /// <summary>
    /// Instantiates only the subtree GetMenuRoot picks, names it after the prefab, parents it under
    /// the Menus container with a reset local transform, then registers it as a modal or sets the
    /// layer's base z.
    /// </summary>
    private Transform InstantiateMenuPrefab(GameObject menuPrefab, bool isModal, E_ModalLayer layer)
    {
        if (menuPrefab == null)
        {
            return null;
        }
        string name = menuPrefab.name;
        Transform prefab = menuPrefab.transform;
        Transform menuRoot = GetMenuRoot(prefab);
        if (menuRoot == null)
        {
            Debug.LogError("Invalid menu prefab: " + name);
            return null;
        }

        Transform trans = (Instantiate(menuRoot.gameObject) as GameObject).transform;
        trans.gameObject.name = name;
        trans.parent = m_menuRootTrans;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;

        if (isModal)
        {
            AddModalMenu(trans, (int)layer);
        }
        else
        {
            SetDepth(trans, m_layerDepth[(int)layer]);
        }

        return trans;
    }

    /// <summary>
    /// Searches every layer; after removing at index, each later entry k moves to m_layerDepth[i] +
    /// MENU_INTERVAL * (k + 1), keeping depths packed: removing B from [A -100, B -200, C -300] in
    /// layer index 0 moves C to -200.
    /// </summary>
    private void RemoveModalMenu(Transform menuTrans)
    {
        bool removed = false;
        int count = (int)E_ModalLayer.SIZE;
        for (int i = 0; i < count; ++i)
        {
            int index = m_modalMenuTranses[i].IndexOf(menuTrans);
            if (index >= 0)
            {
                m_modalMenuTranses[i].RemoveAt(index);
                removed = true;
                // update remaining modals' depth
                for (int k = index; k < m_modalMenuTranses[i].Count; ++k)
                {
                    SetDepth(m_modalMenuTranses[i][k], m_layerDepth[i] + MENU_INTERVAL * (k + 1));
                }
            }
        }

        if (removed)
        {
            // The collider is only moved when something was actually removed.
            UpdateModalColliderDepth();
        }
    }

    /// <summary>
    /// Finds the highest-index layer holding any modal (falling back to index 0) and puts the
    /// collider 10 units toward positive z from that layer's topmost modal: two modals in layer
    /// index 1 give -2000 - 200 + 10 = -2190, between the top one at -2200 and the one below at
    /// -2100.
    /// </summary>
    private void UpdateModalColliderDepth()
    {
        int idx = 0;
        int count = (int)E_ModalLayer.SIZE;
        for (int i = count - 1; i >= 0; --i)
        {
            if (m_modalMenuTranses[i].Count > 0)
            {
                idx = i;
                break;
            }
        }
        if (m_modalColliderTrans != null)
        {
            SetDepth(m_modalColliderTrans, m_layerDepth[idx] + MENU_INTERVAL * m_modalMenuTranses[idx].Count + MODAL_COLLIDER_DEPTH);
        }
    }

    /// <summary>
    /// Appending first and then using the new Count gives the topmost z, so the first modal in
    /// layer index 0 lands at -100; the collider is created on the first modal and repositioned on
    /// every add.
    /// </summary>
    private void AddModalMenu(Transform menuTrans, int layer)
    {
        m_modalMenuTranses[layer].Add(menuTrans);
        float depth = m_layerDepth[layer] + MENU_INTERVAL * m_modalMenuTranses[layer].Count;
        SetDepth(menuTrans, depth);

        if (m_modalColliderTrans == null)
        {
            CreateModalCollider();
        }

        UpdateModalColliderDepth();
    }

    /// <summary>
    /// Picks what to instantiate, in this order: Camera/MenuRoot; the prefab itself if it has no
    /// Camera child; the Camera's first child; otherwise the first direct child not named Camera.
    /// It returns null only when the Camera child is empty and every direct child is named Camera.
    /// </summary>
    private static Transform GetMenuRoot(Transform menuPrefabTrans)
    {
        Transform menuRootTrans = menuPrefabTrans.Find("Camera/MenuRoot");
        if (menuRootTrans != null)
        {
            return menuRootTrans;
        }
        Transform cameraTrans = menuPrefabTrans.Find("Camera");
        if (cameraTrans == null)
        {
            return menuPrefabTrans;
        }
        if (cameraTrans.childCount > 0)
        {
            menuRootTrans = cameraTrans.GetChild(0);
            return menuRootTrans;
        }
        else
        {
            int childCount = menuPrefabTrans.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                Transform trans = menuPrefabTrans.GetChild(i);
                if (trans.name != "Camera")
                {
                    menuRootTrans = trans;
                    return menuRootTrans;
                }
            }
        }
        return null;
    }

    private void CreateModalCollider()
    {
        // The modal collider is a clone of the full-screen template, placed under the Menus
        // container.
        m_modalColliderTrans = GetFullScreenCollider(m_menuRootTrans);
    }

    /// <summary>
    /// Builds a trigger BoxCollider of unit size and zero depth and lets UIStretch with Style.Both
    /// scale it to the stage camera's view; if no MenuManager instance exists yet, no camera is
    /// assigned here.
    /// </summary>
    public static Transform CreateFullScreenCollider(Transform parentTrans)
    {
        Transform colliderTrans = new GameObject("ModalCollider").transform;
        colliderTrans.parent = parentTrans;
        colliderTrans.localPosition = Vector3.zero;
        colliderTrans.localRotation = Quaternion.identity;
        colliderTrans.localScale = Vector3.one;
        colliderTrans.gameObject.layer = parentTrans.gameObject.layer;

        BoxCollider collider = colliderTrans.gameObject.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        collider.center = Vector3.zero;
        collider.size = new Vector3(1.0f, 1.0f, 0.0f);

        UIStretch stretch = colliderTrans.gameObject.AddComponent<UIStretch>();
        if (MonoSingleton<MenuManager>.HasInstance)
        {
            stretch.uiCamera = MonoSingleton<MenuManager>.ins.StageCamera;
        }
        stretch.style = UIStretch.Style.Both;
        stretch.disableInFixedRatio = false;

        return colliderTrans;
    }

    /// <summary>
    /// Lazily builds one inactive template under the Menus container, then returns a new active
    /// clone reparented to parentTrans with a reset local transform and parentTrans's layer; the
    /// template itself is never returned.
    /// </summary>
    public Transform GetFullScreenCollider(Transform parentTrans)
    {
        if (m_fullScreenColliderTrans == null)
        {
            m_fullScreenColliderTrans = CreateFullScreenCollider(m_menuRootTrans);
            m_fullScreenColliderTrans.gameObject.SetActive(false);
        }
        Transform instanceCollider = Instantiate(m_fullScreenColliderTrans) as Transform;
        instanceCollider.parent = parentTrans;
        instanceCollider.localPosition = Vector3.zero;
        instanceCollider.localRotation = Quaternion.identity;
        instanceCollider.localScale = Vector3.one;
        instanceCollider.gameObject.layer = parentTrans.gameObject.layer;
        instanceCollider.gameObject.SetActive(true);
        return instanceCollider;
    }

    // Transform a point from NGUI coordinate to GUI coordinate
    public Vector3 TransformFromNGUIToGUI(Vector3 point)
    {
        Vector3 ret = this.StageCamera.WorldToScreenPoint(this.StageRoot.transform.localToWorldMatrix * point);
        // Screen y grows upward from the bottom and GUI y downward from the top, so y is mirrored:
        // with Screen.height 720, screen y 100 becomes 620.
        ret.y = Screen.height - ret.y;
        return ret;
    }

    /// <summary>
    /// Acts only on release (flag false): spawns ClickAnim under the top panel at the last hit
    /// point in stage-local coordinates and destroys it from the animation's completion callback.
    /// </summary>
    private void OnPress(bool flag)
    {
        if (flag)
        {
            return;
        }
        Vector3 localPos = StageRoot.transform.worldToLocalMatrix * UICamera.lastHit.point;
        localPos.z = -1f;

        GameObject prefab = Resources.Load("Prefabs/ClickAnim") as GameObject;
        Transform newTrans = MonoUtil.CreatePrefab(prefab, "ClickAnim", m_topPanel.cachedTransform, localPos);
        newTrans.GetComponent<UIAnimController>().Play(() =>
        {
            Destroy(newTrans.gameObject);
        });
    }

    /// <summary>
    /// Ordered sequence of stage-local rectangles checked by OnClick; m_rectIdx is the position of
    /// the next one expected.
    /// </summary>
    Rect[] m_rects = new Rect[]
    {
        new Rect(380f, 220f, 100f, 100f), // 0
        new Rect(280f, 220f, 100f, 100f), // 1
        new Rect(380f, 220f, 100f, 100f), // 0
        new Rect(280f, 220f, 100f, 100f), // 1
        new Rect(280f, 220f, 100f, 100f), // 1
        new Rect(380f, 220f, 100f, 100f), // 0
        new Rect(280f, 220f, 100f, 100f), // 1
        new Rect(280f, 220f, 100f, 100f), // 1
        new Rect(280f, 220f, 100f, 100f), // 1
        new Rect(380f, 88f, 100f, 100f), // 2
        new Rect(280f, 88f, 100f, 100f), // 3
        new Rect(380f, 88f, 100f, 100f), // 2
        new Rect(280f, 88f, 100f, 100f), // 3
        new Rect(280f, 88f, 100f, 100f), // 3
        new Rect(380f, 88f, 100f, 100f), // 2
        new Rect(280f, 88f, 100f, 100f), // 3
        new Rect(280f, 88f, 100f, 100f), // 3
        new Rect(280f, 88f, 100f, 100f), // 3
    };
    public int m_rectIdx;
    /// <summary>
    /// Each click must land inside m_rects[m_rectIdx] to advance, and a miss restarts at 0;
    /// completing the whole sequence resets the index and toggles GameDefine.ins.SHOW_CHEAT.
    /// </summary>
    private void OnClick()
    {
        Vector3 localPos = StageRoot.transform.worldToLocalMatrix * UICamera.lastHit.point;
        localPos.z = 0f;
        if (m_rectIdx < m_rects.Length)
        {
            if (m_rects[m_rectIdx].Contains(localPos))
            {
                m_rectIdx++;
                if (m_rectIdx >= m_rects.Length)
                {
                    m_rectIdx = 0;
                    GameDefine.ins.SHOW_CHEAT = !GameDefine.ins.SHOW_CHEAT;
                }
            }
            else
            {
                m_rectIdx = 0;
            }
        }
    }

    /// <summary>
    /// Changes local z only, so restacking never shifts a menu in x or y.
    /// </summary>
    private static void SetDepth(Transform trans, float depth)
    {
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, depth);
    }

    /// <summary>
    /// Takes "TypeName@argument": the part before the first '@' is resolved with Type.GetType, and
    /// its public static OpenMenu, inherited ones included, is invoked with the part after it or an
    /// empty string. For "X@a@b" the argument is "a"; the result is unboxed to bool.
    /// </summary>
    public static bool OpenMenu(string menuName)
    {
        if (string.IsNullOrEmpty(menuName))
        {
            Debug.LogError("menuName is null");
            return false;
        }
        string[] arr = menuName.Split(new char[] { '@' });

        Type type = Type.GetType(arr[0]);
        if (type == null)
        {
            Debug.LogError("Invalid menu type: " + arr[0]);
            return false;
        }

        MethodInfo method = type.GetMethod("OpenMenu", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        if (method == null)
        {
            Debug.LogError("OpenMenu method not found: " + arr[0]);
            return false;
        }

        return (bool)method.Invoke(null, new object[] { arr.Length > 1 ? arr[1] : string.Empty });
    }
}
