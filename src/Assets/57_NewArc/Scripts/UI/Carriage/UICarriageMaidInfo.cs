/*
 * Maid slot widget with one setter per E_State value; each assigns State and switches the lock and
 * select groups. Only SetStateEmpty and SetStateSelected change Maid, the portrait and the star
 * row, so the other two setters keep whatever maid was last set.
 */
using UnityEngine;

/// <summary>
/// <description>可应用于女仆信息的UI，如掠夺资讯女仆UI</description>
/// </summary>

public class UICarriageMaidInfo : MonoBehaviour
{
	public enum E_State
	{
		Empty,      	//可使用
		Selected,		//已选择
		ToUnlock,		//待解锁
		Hide,
	}
	
	public E_State State{get; private set;}
	public MaidInfo Maid{get; private set;}
	
	[UIComponent("LockGroup")]				[SerializeField]	private Transform m_lockTrans;
	[UIComponent("lbLock")]					[SerializeField] 	private UILabel m_lbLock;
	[UIComponent("SelectGroup")]			[SerializeField]	private Transform m_selectTrans;
	[UIComponent("texMaid")]				[SerializeField]	private UITexture m_texMaid;
	[UIComponent("starGrid")]				[SerializeField]	private UIGrid m_starGrid;
	public void SetStateToUnlock()
	{
		State = E_State.ToUnlock;
		m_lockTrans.gameObject.SetActive(true);
		m_selectTrans.gameObject.SetActive(false);
		m_lbLock.text = Localization.instance.Get("CRG_ClickToUnlock");
	}
	
	public void SetStateEmpty()
	{
		State = E_State.Empty;
		m_lockTrans.gameObject.SetActive(false);
		m_selectTrans.gameObject.SetActive(true);
		m_texMaid.enabled = false;
		
		Maid = null;
		UIMaidDetails.SetMaidStar(m_starGrid, 0, 0);
	}
	
	public void SetStateSelected(MaidInfo maidInfo)
	{
		State = E_State.Selected;
		m_lockTrans.gameObject.SetActive(false);
		m_selectTrans.gameObject.SetActive(true);
		m_texMaid.enabled = true;
		
		Maid = maidInfo;
		// maidInfo must be non-null here; its sprite name, cached rarity and soul-combine flag
		// drive the portrait and the stars.
		UIMaidIcon128.SetTexture(m_texMaid, Maid.SpriteName);
		UIMaidDetails.SetMaidStar(m_starGrid, Maid.CachedConf.rarity, Maid.CachedConf.canSoulCombine);
		UICenterGrid.CenterGrid(m_starGrid);
	}
	
	public void SetStateHide()
	{
		// Unlike the other states, both groups are turned off, so the slot shows neither the lock
		// prompt nor a maid.
		State = E_State.Hide;
		m_lockTrans.gameObject.SetActive(false);
		m_selectTrans.gameObject.SetActive(false);
	}
}
