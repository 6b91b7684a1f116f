/*
 * When a press is released, this gacha list entry stores IndexID as the menu's SelectID and shows
 * its pic1 on the menu's player picture.
 */
using UnityEngine;
using Utility;
using Ext;

public class UIGachaSelectList : MonoBehaviour
{
	public MaidConfigure MConf;
	public GameObject Tager;
	UIMenuGacha MenuGacha;
	public int IndexID = -1;
 
	void Awake()
	{
		MenuGacha = Tager.GetComponent<UIMenuGacha>();
	}
 
	void OnPress(bool isPressed)
	{
		if (isPressed == false) {
			MenuGacha.SelectID = IndexID;
			UITexture pic = MenuGacha.PlayerPic.GetComponent<UITexture> ();
			UIMaidIcon512.SetTexture (pic, MConf.pic1);
		}
	}
 
}
