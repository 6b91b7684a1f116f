/*
 * Steps through paired before and after maid lists one pair at a time. For each pair it loads the
 * picture under a connecting overlay, shows the attribute change and plays the level-up animation.
 * It then waits for a click and drops the head of both lists. After the last pair it unloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMenuMaidLevelUpAnim : MenuRootController
{
	public UIAnimController		m_animLevelup;	//进度条动画
	public UITexture			m_texMaid;		//歌舞姬图片（512）
	public UIMaidAttributes		m_maidAttrs;	//属性

	List<MaidInfo> m_maidsBefore;	//歌舞姬有升级数据
	List<MaidInfo> m_maidsAfter;
	Coroutine m_playAnimCo;

	public void Initialize( List<MaidInfo> maidsBefore, List<MaidInfo> maidsAfter )
	{
		// The lists are copied because PlayAnim removes items from them. A new Initialize stops
		// the running coroutine, so only one walk through the lists is active.
		m_maidsBefore = new List<MaidInfo>(maidsBefore);
		m_maidsAfter = new List<MaidInfo>(maidsAfter);
		if( m_playAnimCo != null )
			StopCoroutine(m_playAnimCo);
		m_playAnimCo = StartCoroutine(PlayAnim());
	}

	private bool m_waitingForClick;

	IEnumerator PlayAnim()
	{
		UIAnimFrame	voxFrame = null;
		foreach( var data in m_animLevelup.m_animDatas )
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

		while( m_maidsBefore.Count > 0 )
		{
			bool	loading = true;
			Singleton<CKResCache>.ins.LoadMaid512Whole( m_maidsBefore[0].SpriteName, (res)=>{m_texMaid.mainTexture = res.m_obj as Texture; loading=false; } );
			Singleton<MenuConnecting>.ins.Show();

			// 语音
			if( voxFrame != null )
				voxFrame.m_audioName = (m_maidsBefore[0].form != 0 ? m_maidsBefore[0].CachedConf.voice + "_08" : string.Empty);

			while( loading )
				yield return null;

			m_maidAttrs.SetMaidChange(m_maidsBefore[0], m_maidsAfter[0]);
			
			Singleton<MenuConnecting>.ins.Hide();

			bool	playing = true;
			m_animLevelup.Play( ()=>playing=false );
			while( playing )
				yield return null;

			m_waitingForClick = true;
			while( m_waitingForClick ) yield return null;

			//播放完成后，从播放列表里移除
			m_maidsBefore.RemoveAt(0);	
			m_maidsAfter.RemoveAt(0);
		}

		Unload();
	}

	void OnClicked(GameObject go)
	{
		m_waitingForClick = false;
	}
}
