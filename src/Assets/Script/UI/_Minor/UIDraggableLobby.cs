/*
 * Moves the lobby panel vertically between three pages that rest at heights 0, 640 and 1280, and
 * keeps the page checkboxes, arrows and side-bar tint in step with the current page. While the
 * mouse button is up, Update pushes the height toward a page each frame. When the height enters a
 * page's snap window, SetPage is called and jumps to that page's exact height.
 */
using UnityEngine;

//整个可拖拽的Lobby部位~
public class UIDraggableLobby : MonoBehaviour
{
	public UICheckbox	m_cbCheck0;
	public UICheckbox	m_cbCheck1;
	public UICheckbox	m_cbCheck2;

	// 页面跳转的箭头（全部菜单模式）
	public UISprite		m_spArrowUp;
	public UISprite		m_spArrowDown;

	// 侧边栏的颜色（底层菜单模式）
	public TweenColor	m_twSideBar;

	private int			m_currentPage;		// 当前页面，0~2
	public int CurrentPage
	{
		get
		{
			return m_currentPage;
		}
		private set
		{
			if( value != m_currentPage )
			{
				m_currentPage = value;
				// Only an actual change of page refreshes the lobby tip label.
				UILobbyTip.s_current.UpdateLabel();
			}
		}
	}

	private Transform		m_trans;
	private  Transform Trans
	{
		get
		{
			if( m_trans == null ) m_trans = transform;
			return m_trans;
		}
	}

	void Start()
	{
		SetPage(1);
	}

	void Update()
	{
		var height = Trans.localPosition.y;
		if( ! Input.GetMouseButton(0) )
		{
			// Steps are 35 far from a page and 13 near one. The checks run in order on the updated
			// value, so one frame may apply two steps.
			if( height < -48 )
				height += 35;
			if( height >= -48 && height < -16 )
				height += 13;
			// Between pages 0 and 1, the push goes down toward 0 when the current page is 1, and
			// up toward 640 otherwise. For example, released on page 0 at 30, the height goes to
			// 43, then to 56 and 91 in the next frame, and keeps climbing until it enters 624..656
			// and snaps to page 1.
			if( height >= 16 && height < 48 )
			{
				if( CurrentPage == 1 )
					height -= 13;
				else
					height += 13;
			}
			if( height >= 48 && height < 576 )
			{
				if( CurrentPage == 1 )
					height -= 35;
				else
					height += 35;
			}
			if( height >= 576 && height < 624 )
			{
				if( CurrentPage == 1 )
					height -= 13;
				else
					height += 13;
			}
			if( height > 656 && height < 688 )
			{
				if( CurrentPage == 2 )
					height -= 13;
				else
					height += 13;
			}
			if( height >= 688 && height < 1232 )
			{
				if( CurrentPage == 2 )
					height -= 35;
				else
					height += 35;
			}
			if( height >= 1232 && height < 1264 )
			{
				if( CurrentPage == 2 )
					height -= 13;
				else
					height += 13;
			}
			if( height >= 1296 && height < 1328 )
				height -= 13;
			if( height >= 1328 )
				height -= 35;
		}
		// Snapping is also checked while dragging, so dragging into a snap window calls SetPage at
		// once.
		height = Mathf.Clamp(height, -100, 1340);
		
		if( height < 16 && height > -16 )
		{
			SetPage(0);
		}
		else if( height >= 624 && height <= 656 )
		{
			SetPage(1);
		}
		else if( height >= 1264 && height < 1296 )
		{
			SetPage(2);
		}
		else
			SetHeight(height);
	}

	// 滑动菜单的高度~
	public void SetHeight(float height) 
	{
		var	pos = Trans.localPosition;
		pos.y = height;
		Trans.localPosition = pos;
	}

	// 选择页面
	void SetPage0(bool isChecked)
	{
		if( isChecked && CurrentPage != 0 )
			SetPage(0);
	}
	void SetPage1(bool isChecked)
	{
		if( isChecked && CurrentPage != 1 )
			SetPage(1);
	}
	void SetPage2(bool isChecked)
	{
		if( isChecked && CurrentPage != 2 )
			SetPage(2);
	}

	// 选择页面
	public void SetPage(int index)
	{
		if( index == 0 )
		{
			CurrentPage = 0;
			SetHeight(0);
			m_cbCheck0.isChecked = true;
			m_cbCheck1.isChecked = false;
			m_cbCheck2.isChecked = false;
			m_spArrowUp.enabled = false;
			m_spArrowDown.enabled = true;
			m_twSideBar.from = Color.red;
		}
		else if( index == 1 )
		{
			CurrentPage = 1;
			SetHeight(640);
			m_cbCheck0.isChecked = false;
			m_cbCheck1.isChecked = true;
			m_cbCheck2.isChecked = false;
			m_spArrowUp.enabled = true;
			m_spArrowDown.enabled = true;
			m_twSideBar.from = Color.green;
		}
		else if( index == 2 )
		{
			CurrentPage = 2;
			SetHeight(1280);
			m_cbCheck0.isChecked = false;
			m_cbCheck1.isChecked = false;
			m_cbCheck2.isChecked = true;
			m_spArrowUp.enabled = true;
			m_spArrowDown.enabled = false;
			m_twSideBar.from = Color.blue;
		}
	}
}
