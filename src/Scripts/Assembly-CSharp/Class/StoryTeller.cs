/*
 * Steps through a slideshow of images with optional captions, showing one step per Next call.
 * Initiate stores parallel arrays indexed by the same step: m_types picks a sprite or a texture,
 * m_param1 names a prefab under Images/ProcessDescription, m_param2 names a sprite in that
 * prefab's atlas, and m_contents holds caption text. Callers poll CheckState to learn whether a
 * step remains, call Next to show it, and call QuitTell to hide the panel and clear the step
 * arrays.
 */
using UnityEngine;

public class StoryTeller : BasePanelController {

	static StoryTeller mInstance;
	public static StoryTeller Instance(){
		return mInstance;
	}

	int mIndex = 0;
	SpriteOrTexture[] m_types = null;
	string[] m_param1 = null;
	string[] m_param2 = null;
	public Transform m_transTexOrSp;
	string[] m_contents;
	public UILabel m_labContent;

	void Awake(){
		mInstance = this;
		mCachedTrans = this.transform;
		Hide();
	}

	public void Initiate(SpriteOrTexture[] types, string[] param1, string[] param2, string[] contents){
		m_types = types;
		m_param1 = param1;
		m_param2 = param2;
		m_contents = contents;
	}

	public void Next(){
		// Only one kind of NGUI widget drives m_transTexOrSp at a time, so the other kind is
		// destroyed immediately before this step's widget is set up.
		SpriteOrTexture index = m_types [mIndex];
		if (index == SpriteOrTexture.Sprite){
			UITexture tex = m_transTexOrSp.GetComponent<UITexture>();
			if (tex != null){
				GameObject.DestroyImmediate(tex);
			}
			UISprite isp = m_transTexOrSp.GetComponent<UISprite>();
			if (isp == null){
				isp = m_transTexOrSp.gameObject.AddComponent<UISprite>();
			}
			// In the sprite case the loaded prefab must carry a UIAtlas, and m_param2 then selects
			// a sprite inside that atlas.
			GameObject atlas_prefab = Resources.Load("Images/ProcessDescription/" + m_param1[mIndex]) as GameObject;
			UIAtlas atlas = atlas_prefab.GetComponent<UIAtlas>();
			isp.atlas = atlas;
			isp.spriteName = m_param2[mIndex];
		}else if (index == SpriteOrTexture.Texture){
			UISprite isp = m_transTexOrSp.GetComponent<UISprite>();
			if (isp != null){
				GameObject.DestroyImmediate(isp);
			}
			UITexture tex = m_transTexOrSp.GetComponent<UITexture>();
            if (tex == null)
            {
                tex = m_transTexOrSp.gameObject.AddComponent<UITexture>();
            }
            // In the texture case, if the prefab or its texture is missing, the texture left over
            // from an earlier step stays on screen.
            GameObject pb_texture = Resources.Load("Images/ProcessDescription/" + m_param1[mIndex]) as GameObject;
            if (pb_texture != null)
            {
                Texture go_texture = pb_texture.GetComponent<UITexture>().mainTexture;
                if (go_texture != null)
                {
                    tex.mainTexture = go_texture;
                }
			}
		}
		// Captions are optional; with no contents the label keeps its previous text.
		if (m_contents != null && m_contents.Length > 0){
			m_labContent.text = m_contents[mIndex];
		}
		Show();

		// The index advances after the step is displayed, so after the last step it equals
		// m_types.Length, which CheckState reads as finished.
		mIndex++;
	}

	public void QuitTell(){
		Hide();
		Reset();
	}

	public bool CheckState(){
		bool flag = true;
		// Returns false before any Initiate (all three arrays null) or once every step has been
		// shown; e.g. with 3 steps, mIndex is 3 after three Next calls.
		if (m_types == null && m_param1 == null && m_param2 == null){
			flag = false;
		}else if (mIndex == m_types.Length){
			flag = false;
		}
		return flag;
	}

	void Reset(){
		m_types = null;
		m_param1 = null;
		m_param2 = null;
		mIndex = 0;
	}
}
