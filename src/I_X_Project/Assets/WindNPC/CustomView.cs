/*
 * Shows or hides its GameObject by toggling its active state.
 */
using UnityEngine;

//
public class CustomView : MonoBehaviour {
	//
	public void Show() {
		this.gameObject.SetActive(true);
	}
	//
	public void Hide() {
		this.gameObject.SetActive(false);
	}
}
