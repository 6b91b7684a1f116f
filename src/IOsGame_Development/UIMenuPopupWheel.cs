/*
 * Pops up a wheel picker over a list of localization keys. MenuPopupWheel hands the keys, the
 * current key and a change callback to UIMenuPopupWheel, which makes one labelled row per key,
 * springs the current key to the centre and slides the window in. Clicking the row nearest the
 * panel centre sends its index to the row's target; clicking another row scrolls it to the centre.
 * Closing slides the window out before the base unload.
 */
using UnityEngine;
using System.Collections;

// 轮盘菜单。
public class MenuPopupWheel : MenuBase<MenuPopupWheel>
{
	#region 实例变量。

	private UIMenuPopupWheel m_menuCtrl;

	#endregion
	#region 属性。

	public override bool IsFullScreen
	{
		get { return false; }
	}

	#endregion

	#region 外部调用函数。

	public void Show(System.Collections.Generic.IList<string> selections, string currentSelection, System.Action<string> onSelectionChanged)
	{
		Show(true);
		m_menuCtrl = Controller as UIMenuPopupWheel;
		m_menuCtrl.Initialize(selections, currentSelection, onSelectionChanged);
	}

	#endregion
}

// 轮盘菜单控制。
public class UIMenuPopupWheel : MenuRootController
{
	#region Unity变量。

	public UIGrid m_grid;
	public UISprite m_sprBG;
	public Transform m_windowTrans;
	public BoxCollider m_topCollider;

	#endregion

	#region 实例变量。
	
	private System.Collections.Generic.IList<string> m_selections;
	
	private string m_initSelection;
	
	private System.Action<string> m_onSelectionChanged;
	
	#endregion

	#region 外部调用函数。

	public void Initialize(System.Collections.Generic.IList<string> selections, string currentSelection, System.Action<string> onSelectionChanged)
	{
		m_selections = selections;
		m_initSelection = currentSelection;
		m_onSelectionChanged = onSelectionChanged;

		Transform trans = m_grid.transform;
		// The child count is matched to the selections so that GetChild(i) below exists for every
		// i.
		trans.SetChildCount(null, selections.Count);

		UIPopupWheelNode initComp = null;
		int initIndex = 0;
		for (int i = 0; i < selections.Count; ++i)
		{
			Transform currTrans = trans.GetChild(i);
			UIPopupWheelNode comp = currTrans.GetComponent<UIPopupWheelNode>();
			comp.SetSelection(Localization.instance.Get(selections[i]), i);
			if (m_initSelection == selections[i])
			{
				initIndex = i;
				initComp = comp;
			}
		}

		m_grid.Reposition();
		if (initComp != null)
			initComp.SpringToCenter(initIndex * -m_grid.cellHeight, 1000);

		StartCoroutine(FadeIn());
	}

	public override void Unload()
	{
		// The top collider is turned on here and turned off at the end of FadeIn, so it is on
		// while the window slides.
		m_topCollider.enabled = true;
		StartCoroutine(FadeOut());
	}

	#endregion

	#region 内部函数。

	#region 动画。

	private IEnumerator FadeIn()
	{
		// The background starts clear and the window starts 440 below. The wait matches the longer
		// 0.3 s slide; FadeOut mirrors this before calling base.Unload.
		m_sprBG.alpha = 0;
		m_windowTrans.localPosition = new Vector3(0, -440, 0);
		TweenAlpha.Begin(m_sprBG.gameObject, 0.2f, 0.5f);
		TweenPosition.Begin(m_windowTrans.gameObject, 0.3f, Vector3.zero);
		yield return new WaitForSeconds(0.3f);
		m_topCollider.enabled = false;
	}

	private IEnumerator FadeOut()
	{
		m_sprBG.alpha = 0.5f;
		m_windowTrans.localPosition = Vector3.zero;
		TweenAlpha.Begin(m_sprBG.gameObject, 0.2f, 0f);
		TweenPosition.Begin(m_windowTrans.gameObject, 0.3f, new Vector3(0, -440, 0));
		yield return new WaitForSeconds(0.3f);
		base.Unload();
	}

	#endregion

	#region 事件处理。

	private void OnSelectionOK(int index)
	{
		var newSelection = m_selections[index];
		// Picking the key given at Initialize skips the callback, but the menu unloads either way.
		if (m_onSelectionChanged != null && newSelection != m_initSelection)
			m_onSelectionChanged(newSelection);

		Unload();
	}

	private void OnBG(GameObject go)
	{
		Unload();
	}

	#endregion

	#endregion
}

// 轮盘选项节点。
public class UIPopupWheelNode : MonoBehaviour
{
	#region Unity变量。

	public UILabel m_label;

	public GameObject m_target;

	public string m_functionName;

	#endregion

	#region 实例变量。

	private int m_selectionIndex;

	private Transform m_cachedTrans;

	private UIDraggablePanel m_dragPanel;

	#endregion

	#region 属性。

	private Transform CachedTrans
	{
		get {
			if (m_cachedTrans == null)
				m_cachedTrans = transform;
			return m_cachedTrans;
		}
	}

	private UIDraggablePanel DragPanel
	{
		get {
			if (m_dragPanel == null)
				m_dragPanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			return m_dragPanel;
		}
	}

	/// <summary>
	/// clipRange x and y are the clip centre in the panel's local space. They are added to its
	/// local position and taken to world space through the parent.
	/// </summary>
	private Vector3 PanelCenter
	{
		get {
			Vector4 clipRange = DragPanel.panel.clipRange;
			Transform trans = DragPanel.panel.cachedTransform;
			Vector3 center = trans.localPosition;
			center.x += clipRange.x;
			center.y += clipRange.y;
			
			return trans.parent.TransformPoint(center);
		}
	}

	/// <summary>
	/// Predicts where scrolling will settle by subtracting momentum times a tenth of
	/// momentumAmount. It then returns the sibling whose world y is nearest that point; on a tie,
	/// the earlier sibling wins.
	/// </summary>
	public Transform CenteredTrans
	{
		get {
			var panelCenter = PanelCenter;
			var potentialCenter = panelCenter - DragPanel.currentMomentum * (DragPanel.momentumAmount * 0.1f);

			// Determine the most centered object
			float min = float.MaxValue;
			Transform closest = null;
			var parent = CachedTrans.parent;
			for (int i = 0, imax = parent.childCount; i < imax; ++i)
			{
				var t = parent.GetChild(i);
				float delta = Mathf.Abs(t.position.y - potentialCenter.y);
				
				if (delta < min)
				{
					min = delta;
					closest = t;
				}
			}
			return closest;
		}
	}

	#endregion

	#region 外部函数。

	public void SetSelection(string text, int index)
	{
		m_label.text = text;
		m_selectionIndex = index;
	}

	/// <summary>
	/// Measures this row's vertical distance from the clip centre in panel space and springs the
	/// panel by that much, leaving x unchanged.
	/// </summary>
	public void SpringToCenter(float strength)
	{
		Vector3 panelCenter = PanelCenter;

		Transform dpTrans = DragPanel.panel.cachedTransform;
		Vector3 cv = dpTrans.InverseTransformPoint(CachedTrans.position);
		Vector3 cc = dpTrans.InverseTransformPoint(panelCenter);
		var tmp = new Vector3(0, cv.y - cc.y, 0);
		SpringPanel.Begin(DragPanel.gameObject, dpTrans.localPosition - tmp, strength);
	}

	public void SpringToCenter(float offsetY, float strength)
	{
		var dpTrans = DragPanel.panel.cachedTransform;
		var tmp = new Vector3(0, offsetY, 0);
		SpringPanel.Begin(DragPanel.gameObject, dpTrans.localPosition - tmp, strength);
	}

	#endregion

	#region Unity函数。

	private void Start()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		box.size = new Vector3(Screen.width * MenuManager.ins.StageRoot.pixelSizeAdjustment, 50f, 0f);
	}

	private void OnClick()
	{
		var center = CenteredTrans;
		if (center == CachedTrans)
		{
			if (m_target != null && !string.IsNullOrEmpty(m_functionName))
				m_target.SendMessage(m_functionName, m_selectionIndex, SendMessageOptions.DontRequireReceiver);
		}
		else
			SpringToCenter(8);
	}

	#endregion
}
