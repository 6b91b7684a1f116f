/*
 * Rotates lobby banner images through two UITextures. The images are downloaded into LoadMap's
 * shared BannerTexList and copied here. Update starts the display on the first frame that has
 * textures, and a repeating invoke swaps the image every 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class UILobbyBanner : MonoBehaviour
{

	public Texture2D[] m_texes;

	public UITexture[] m_uiTexes;

	public UIAnimController[] m_anims;

	public bool m_started;

	public int m_texIdx;

	public int m_bufferIdx;

	private void Awake()
	{
		StartCoroutine(LoadBannerImages());
	}

	private IEnumerator LoadBannerImages()
	{
		// The list is shared, so later banners reuse it; if every download failed it stays empty,
		// and the next banner tries again.
		if (MonoSingleton<LoadMap>.ins.BannerTexList.Count == 0)
		{
			for (int i = 1; i <= 5; i++)
			{
				WWW DataDown = new WWW(Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST[0] + "WWWLoad/Pop_Image" + i + ".png");
				yield return DataDown;
				if (DataDown.isDone && DataDown.error == null)
				{
					MonoSingleton<LoadMap>.ins.BannerTexList.Add(DataDown.texture);
				}
			}
		}
		m_texes = MonoSingleton<LoadMap>.ins.BannerTexList.ToArray();
	}

	public void Update()
	{
		if (m_started)
		{
			return;
		}
		if (m_texes == null || m_texes.Length == 0)
		{
			return;
		}
		m_started = true;
		if (m_texes.Length == 1)
		{
			m_uiTexes[0].mainTexture = m_texes[0];
			return;
		}
		m_uiTexes[0].mainTexture = m_texes[0];
		m_uiTexes[1].mainTexture = m_texes[1];
		InvokeRepeating("PlayBannerChange", 3f, 3f);
	}

	private void PlayBannerChange()
	{
		// The two buffers alternate. With 3 textures, starting at texture 0 in buffer 0, the calls
		// put texture 1 in buffer 1, texture 2 in buffer 0, then texture 0 in buffer 1.
		int nextBuffer = 1 - m_bufferIdx;
		int nextTex = (m_texIdx + 1) % m_texes.Length;
		m_uiTexes[nextBuffer].mainTexture = m_texes[nextTex];
		m_anims[nextBuffer].Play(null);
		m_bufferIdx = nextBuffer;
		m_texIdx = nextTex;
	}
}
