/*
 * Plays the acquisition animation once for each maid ID in order, waiting for a click between
 * maids and unloading the menu after the last one. For each maid, the coroutine loads the large
 * picture while a connecting overlay is shown and rebuilds the rarity stars. It then points the
 * animation's first voice frame at that maid's voice before the animation plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMenuGetMaidAnim : MenuRootController
{
	public UITexture	m_texMaid;		//歌舞姬图片（512）
	public UIAnimController	m_anim;		//动画
	public Transform	m_transStar;	//星
	public UIGrid		m_starGrid;		//星容器
	public UICenterGrid	m_centerGrid;	//重定位的容器

	List<MaidConfigure>	m_maidConfList = new List<MaidConfigure>();

	//初始化并播放
	public void Initialize( int[] maidIDs )
	{
		m_maidConfList.Clear();
		for( int i = 0; i < maidIDs.Length; i++ )
			m_maidConfList.Add( StaticConfigure.ins.maids.Find(x=>x.id == maidIDs[i]) );
		StartCoroutine( PlayAnim() );
	}

	private bool m_waitingForClick;
	IEnumerator PlayAnim()
	{
		UIAnimFrame	voxFrame = null;
		// The inner break only leaves the frame loop; the outer check then stops the search at the
		// first voice frame found.
		foreach( var  data in m_anim.m_animDatas )
		{
			foreach( var frame in data.m_frames )
				if( frame.m_type == E_UIAnimType.PlayVOX )
				{
					voxFrame = frame;
					break;
				}
			if( voxFrame != null )
				break;
		}
		
		while( m_maidConfList.Count > 0 )
		{
			bool	loading = true;
			Debug.Log(m_maidConfList[0].pic1);
			Singleton<CKResCache>.ins.LoadMaid512Whole( m_maidConfList[0].pic1, (res)=>{m_texMaid.mainTexture = res.m_obj as Texture; loading=false; } );
			Singleton<MenuConnecting>.ins.Show();
			
			MonoUtil.SetChildCount(m_starGrid.transform, null, 0);
			UIMaidDetails.SetMaidStar( m_starGrid, m_maidConfList[0].rarity, m_maidConfList[0].canSoulCombine, m_transStar );
			m_centerGrid.Recenter();

			if( voxFrame != null )
				voxFrame.m_audioName = m_maidConfList[0].voice + "_07";

			while( loading )
				yield return null;
			
			Singleton<MenuConnecting>.ins.Hide();

			bool	playing = true;
			m_anim.Play( ()=>playing=false );
			while( playing )
				yield return null;
			
			// Removing the head of the list before the click wait makes index 0 the next maid.
			m_maidConfList.RemoveAt(0);	//播放完成后，从播放列表里移除
			m_waitingForClick = true;
			while( m_waitingForClick ) yield return null;
		}

		Singleton<MenuGetMaidAnim>.ins.Unload();
	}

	void OnClicked(GameObject go)
	{
		m_waitingForClick = false;
	}
}
