/*
 * When clicked, this bag list entry copies its IndexID into the SelectID of the UIMenuBag found on
 * Tager.
 */
using UnityEngine;
using Utility;
using Ext;

public class UIBagSelectList : MonoBehaviour
{
	public GameObject Tager;
	UIMenuBag MenuBag;
	public int IndexID = -1;
 
	void Awake()
	{
		MenuBag = Tager.GetComponent<UIMenuBag>();
	}
 
	void OnClick()
	{
		MenuBag.SelectID = IndexID;
	}
 
}
