/*
 * Panel that shows one plot item. Awake stores the instance for the static accessor, and Start
 * hides the panel. Initiate looks up the item's configuration by id. StartShow then shows the
 * panel, fills the Icon child with either a texture or an atlas sprite, and sets the localized
 * name.
 */
using UnityEngine;

public class ItemShower : BasePanelController
{
	private static ItemShower mInstance;
	public UILabel mName;

	//
	public static ItemShower Instance()
	{
		return mInstance;
	}

	//item info cache
	private ShowItemConf mItemInfo;

	//
	private void Awake()
	{
		mCachedTrans = this.transform;

		mInstance = this;
	}
	//
	private void Start()
	{
		Hide();
	}
	//
	public void Initiate(int item_id)
	{
		// List.Find gives null when no id matches, so StartShow needs a prior Initiate with a
		// known id.
		mItemInfo = PlotController.Instance().ShowItems.Find( (ShowItemConf x) => {
			return x.ShowItemId == item_id;
		});	
	}
	//
	public void StartShow()
	{
		Show ();

		Transform item_transform = mCachedTrans.FindChild("Icon");

		// An atlas of N/A means a plain texture; the other widget type is removed at once so Icon
		// holds only one widget.
		if (mItemInfo.ShowItemAtlas == "N/A")
		{
			UISprite item_sprite = item_transform.GetComponent<UISprite>();
			if (item_sprite != null)
			{
				Object.DestroyImmediate(item_sprite);
			}
			UITexture texture = item_transform.gameObject.AddComponent<UITexture>();
			UIItemIcon96.SetTexture (texture, mItemInfo.ShowItemSpriteName);
		} 
		else
		{
			UITexture item_texture = item_transform.GetComponent<UITexture>();
			if (item_texture != null)
			{
				Object.DestroyImmediate(item_texture);
			}
			UISprite item_sprite = item_transform.gameObject.AddComponent<UISprite>();

			GameObject atlas_go = Resources.Load("Atlases/" + mItemInfo.ShowItemAtlas, typeof(GameObject)) as GameObject;

			UIAtlas atlas = atlas_go.GetComponent<UIAtlas>();
			item_sprite.atlas = atlas;
			item_sprite.spriteName = mItemInfo.ShowItemSpriteName;
		}

		// An item name of N/A shows an empty label instead of a localization lookup.
		if (mItemInfo.ItemName == "N/A")
		{
			mName.text = string.Empty;
		}
		else
		{
			mName.text = Localization.instance.Get(mItemInfo.ItemName);
		}
	}
	//
	public void QuitShow()
	{
		Hide();
	}
}
