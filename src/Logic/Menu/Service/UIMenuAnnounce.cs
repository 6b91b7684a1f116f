/*
 * The close button handler unloads the announcement menu.
 */
using UnityEngine;

public class UIMenuAnnounce : MenuRootController
{
	void OnButtonClickClose(GameObject go)
	{
		Unload();
	}
}
