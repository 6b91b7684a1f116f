/*
 * Toggles a lobby button panel between folded and unfolded, and remembers the choice in
 * PlayerPrefs under "LobbyUnfold". Each toggle fades the panel background with a TweenAlpha, swaps
 * which of the fold and unfold buttons and fold hints are active, and starts a coroutine that
 * switches the button group after a delay. Separate public methods move the background vertically
 * between two fixed heights.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UILobbyUnfold : MonoBehaviour
{
	public GameObject	m_btnMgr;
	public GameObject	m_btnUnfold;

	public GameObject	m_btnFold;
	public GameObject	m_foldTips;
	public GameObject	m_foldFlicker;

	public TweenAlpha	m_bgAlpha;

	public GameObject 	m_btnOrder;
	public GameObject 	m_btnMysticalTent;
	int					m_4Length = 215;
	int 				m_2Length =130;
	void Start () {
	
	}

	void BtnUnfold()
	{
		// GetInt returns 0 when the key was never saved, so the first press unfolds.
		if (PlayerPrefs.GetInt ("LobbyUnfold") == 1) {
			Fold ();
			PlayerPrefs.SetInt ("LobbyUnfold", 0);
		} else {
			Unfold ();
			PlayerPrefs.SetInt ("LobbyUnfold", 1);
		}
	}

	void PlayInAlpha()
	{
		m_bgAlpha.Play (true);
	}
	void PlayOutAlpha()
	{
		m_bgAlpha.Play (false);
	}

	void Fold()
	{
		PlayOutAlpha ();
		StartCoroutine (Show4Button (false));
		m_btnUnfold.SetActive (false);
		m_btnFold.SetActive (true);
		m_foldTips.SetActive (true);
		m_foldFlicker.SetActive (true);
	}

	void Unfold()
	{
		PlayInAlpha ();
		StartCoroutine (Show4Button (true));
		m_btnUnfold.SetActive (true);
		m_btnFold.SetActive (false);
		m_foldTips.SetActive (false);
		m_foldFlicker.SetActive (false);
	}

	/// <summary>
	/// Unfolding waits 0.8 s before showing the button group, while folding waits 0.5 s before
	/// hiding it, so the group changes after the fade has begun.
	/// </summary>
	IEnumerator Show4Button(bool bShow_)
	{
		
		if (bShow_) {
			yield return new WaitForSeconds(0.8f);
			m_btnMgr.SetActive (bShow_);
		}else{
			yield return new WaitForSeconds(0.5f);
			m_btnMgr.SetActive (bShow_);
		}
	}

	bool Is2LengthBg()
	{
		if(!m_btnOrder.activeSelf && !m_btnMysticalTent.activeSelf)
		{
			return true;
		}
		return false;
	}

	public void Set4LengthBg()
	{
		// Only y changes: 215 here and 130 in Set2LengthBg, while x and z are kept.
		m_bgAlpha.transform.localPosition = new Vector3 (m_bgAlpha.transform.localPosition.x, m_4Length, m_bgAlpha.transform.localPosition.z);
	}

	public void Set2LengthBg()
	{
		m_bgAlpha.transform.localPosition = new Vector3 (m_bgAlpha.transform.localPosition.x, m_2Length, m_bgAlpha.transform.localPosition.z);
	}
}
