/*
 * Shows the end-of-scene result popup. On wake it clones five item slots from a template, Init
 * fills them with the level's configured reward items and counts, and Update keeps three
 * decorations pulsing. Closing is driven through the public Message field, which moves from
 * BeginOver to ClosePanel when a black fade starts and to ClosePopPanel when that fade's callback
 * runs. A panel press either closes directly or, when the assisting player is not yet a friend,
 * first asks whether to send a friend request. In that case the server's reply shows a notice, and
 * confirming the notice starts the same fade.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;
using SimpleJson;

public class PopActSceneOver : MonoBehaviour
{
	public GameObject ItemBounsMarkSrc;
    /// <summary>
    /// Five runtime clones of ItemBounsMarkSrc, one per reward slot; index i is filled by Init from
    /// LevelItem(i+1)ID.
    /// </summary>
    private GameObject[] ItemBounsMarkListObject;
	public GameObject ItemBounsMarkSrcPanel;
	public GameObject PickAniObject;
	/// <summary>
	/// Base scales are captured once so Update can multiply each frame's pulse against the
	/// editor-set size instead of compounding on the previous frame's scale.
	/// </summary>
	private Vector3 PickAniObjectFirstZoom;
	public GameObject NewItemAniObject;
	private Vector3 NewItemAniObjectFirstZoom;
	public GameObject TitleAniObject;
	private Vector3 TitleAniObjectFirstZoom;
	public GameObject StagePanel1;
	private Vector3 StagePanel1Pos;
	
	/// <summary>
	/// Close states exposed through Message: BeginOver while the popup is open, ClosePanel once the
	/// fade has begun, ClosePopPanel after the fade completes.
	/// </summary>
	public const int BeginOver = 100;
    public const int ClosePopPanel = 101;
    public const int ClosePanel = 102;
	public int Message = BeginOver;
	
	void Awake()
	{
        // Captured here because Awake runs before any Update, so the pulse always has a valid
        // base.
        PickAniObjectFirstZoom = PickAniObject.transform.localScale;
        NewItemAniObjectFirstZoom = NewItemAniObject.transform.localScale;
        TitleAniObjectFirstZoom = TitleAniObject.transform.localScale;
		StagePanel1Pos = StagePanel1.transform.localPosition;
		
        ItemBounsMarkListObject = new GameObject[5];
        for (int i = 0; i < ItemBounsMarkListObject.Length; i++)
        {
            // Clones share the template's parent so the same UIGrid lays them out; unit scale and
            // origin position give the grid a known starting layout.
            ItemBounsMarkListObject[i] = (GameObject)Instantiate(ItemBounsMarkSrc) as GameObject;
            ItemBounsMarkListObject[i].transform.parent = ItemBounsMarkSrc.transform.parent;
            ItemBounsMarkListObject[i].transform.localScale = new Vector3(1, 1, 1);
            ItemBounsMarkListObject[i].transform.localPosition = new Vector3(0, 0, 0);
        }
        // The template is hidden so only the five clones appear, and the grid is flagged to lay
        // them out on its next update.
        ItemBounsMarkSrc.SetActive(false);
        ItemBounsMarkSrcPanel.GetComponent<UIGrid>().repositionNow = true;
	}

    /// <summary>
    /// Runs after the friend-accept notice is confirmed, then performs the same two-step close as a
    /// direct press.
    /// </summary>
    void OverClosePanelEnd()
    {
        Message = ClosePanel;
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black
            , delegate()
            {
                Message = ClosePopPanel;
            }
            , false);
    }
	
	/// <summary>
	/// Reply handler for the friend request: shows the accept notice and passes OverClosePanelEnd
	/// as its confirmation callback, so the popup closes only after the player dismisses the
	/// notice.
	/// </summary>
	void GetFriendBackMessage(JsonObject data)
	{		
        Singleton<MenuMessageBox>.ins.Show(
              Localization.instance.Get("EXPLORE_AddFriendAccept")
            , null
            , UIWidget.Pivot.Center
            , OverClosePanelEnd
            , 0
            , E_ModalLayer.System
            );
	}

    /// <summary>
    /// Answer from the add-friend question. True sends a friend request for the assisting player
    /// when the connection state is not Local and leaves closing to the reply chain. False closes
    /// immediately.
    /// </summary>
    void OverClosePanel(bool AddFriend)
    {
        if (AddFriend == true)
        {
            if (WWWConnect.ins.State != E_ConnectionState.Local)
            {
                JsonObject jsonObject = new JsonObject();
                jsonObject.Add("nTargetID", PlayerInfoManager.ins.AssistInfo.nDBID);
                WWWConnect.ins.Request("area.friendHandler.friendRequest", jsonObject, E_SignalType.OnFriend, GetFriendBackMessage);
            }
        }
        else
        {
            Message = ClosePanel;
            Singleton<MenuBlackScreen>.ins.FadeIn(Color.black
                , delegate()
                {
                    Message = ClosePopPanel;
                }
                , false);
        }
    }

    void OnPanelPress()
    {
        // Presses are ignored once closing has started, so repeated taps cannot restart the fade.
        if ((Message != ClosePanel) && (Message != ClosePopPanel))
        {
            // When LoadMap has an m_onClose handler, the friend prompt is skipped and the popup
            // fades out at once.
            if (LoadMap.ins.m_onClose != null)
            {
				Message = ClosePanel;
				Singleton<MenuBlackScreen>.ins.FadeIn(Color.black
					, delegate()
					{
						Message = ClosePopPanel;
					}
					, false);
            }
			else
			{
                // With no assist player, or one who is already a friend, the popup closes
                // directly; otherwise a question box sends the answer to OverClosePanel.
                if(PlayerInfoManager.ins.AssistInfo != null)
                {
                    if (PlayerInfoManager.ins.AssistInfo.bFriend == false)
                    {
                        Singleton<MenuMessageBox>.ins.Show(
                            PlayerInfoManager.ins.AssistInfo.sName + Localization.instance.Get("EXPLORE_AddAssistToFriend")
                            , null
                            , OverClosePanel
                            , UIWidget.Pivot.Center
                            , 0
                            , E_ModalLayer.System
                        );
                    }
                    else
                    {
                        Message = ClosePanel;
                        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black
                            , delegate()
                            {
                                Message = ClosePopPanel;
                            }
                            , false);
                    }
                }
                else
                {
                    Message = ClosePanel;
                    Singleton<MenuBlackScreen>.ins.FadeIn(Color.black
                        , delegate()
                        {
                            Message = ClosePopPanel;
                        }
                        , false);
                }
            }
        }
    }
	
	/// <summary>
	/// Resets Message to BeginOver. When the current scene data and config are both loaded, it
	/// fills slots 0 to 4 from LevelItem1ID to LevelItem5ID, using counts from FindObjectFromHash.
	/// Without them, the slots keep whatever they showed before.
	/// </summary>
	public void Init()
	{
		Message = BeginOver;
		if (LoadMap.ins.CurrentInfoData != null && LoadMap.ins.CurrentSceneConfig != null)
		{
            int ItemCount = 0;
            ItemCount = LoadMap.ins.FindObjectFromHash(MapObjectType.ItemObject, LoadMap.ins.CurrentSceneConfig.LevelItem1ID);
            SetItemObjectFromID(LoadMap.ins.CurrentSceneConfig.LevelItem1ID, ItemCount, 0);

            ItemCount = LoadMap.ins.FindObjectFromHash(MapObjectType.ItemObject, LoadMap.ins.CurrentSceneConfig.LevelItem2ID);
            SetItemObjectFromID(LoadMap.ins.CurrentSceneConfig.LevelItem2ID, ItemCount, 1);

            ItemCount = LoadMap.ins.FindObjectFromHash(MapObjectType.ItemObject, LoadMap.ins.CurrentSceneConfig.LevelItem3ID);
            SetItemObjectFromID(LoadMap.ins.CurrentSceneConfig.LevelItem3ID, ItemCount, 2);

            ItemCount = LoadMap.ins.FindObjectFromHash(MapObjectType.ItemObject, LoadMap.ins.CurrentSceneConfig.LevelItem4ID);
            SetItemObjectFromID(LoadMap.ins.CurrentSceneConfig.LevelItem4ID, ItemCount, 3);

            ItemCount = LoadMap.ins.FindObjectFromHash(MapObjectType.ItemObject, LoadMap.ins.CurrentSceneConfig.LevelItem5ID);
            SetItemObjectFromID(LoadMap.ins.CurrentSceneConfig.LevelItem5ID, ItemCount, 4);

			// Slots may have been shown or hidden above, so the grid is laid out again.
			ItemBounsMarkSrcPanel.GetComponent<UIGrid>().repositionNow = true;
			
			// The new-item marker's visibility follows LoadMap.NewItem on each Init.
			if (LoadMap.ins.NewItem == true)
            {
                NewItemAniObject.SetActive(true);
            }
            else
            {
                NewItemAniObject.SetActive(false);
			}
		}
    }

    /// <summary>
    /// Same fill rule as SetItemObjectFromID, but applied to any given object instead of a pooled
    /// slot.
    /// </summary>
    void SetItemObject(GameObject ItemObj, int ItemID, int ItemCount)
    {
        ItemObj.SetActive(false);
        if (ItemID > 0)
        {
            ItemConfigure iconfig = StaticConfigure.ins.items.Find(x => x.ItemId == ItemID);
            if ((iconfig != null) && (ItemCount > 0))
            {
                ItemObj.SetActive(true);
                ItemObj.transform.FindChild("ItemCount").GetComponent<UILabel>().text = "X" + ItemCount.ToString();
                ItemObj.transform.FindChild("ItemName").GetComponent<UILabel>().text = Localization.instance.Get(iconfig.ItemName);
                UIItemIcon96.SetTexture(ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>(), iconfig.ItemIcon);
                ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>().depth = 10;
            }
        }
    }

    /// <summary>
    /// Hides the slot first, then shows it only for a positive ID found in the item config together
    /// with a positive count. For example, count 3 shows "X3" with the localized name and icon,
    /// while ID 0, an unknown ID or count 0 leaves the slot hidden.
    /// </summary>
    void SetItemObjectFromID(int ItemID, int ItemCount, int FromID)
    {
        ItemBounsMarkListObject[FromID].SetActive(false);
        if (ItemID > 0)
        {
            ItemConfigure iconfig = StaticConfigure.ins.items.Find(x => x.ItemId == ItemID);
            if ((iconfig != null) && (ItemCount > 0))
            {
                ItemBounsMarkListObject[FromID].SetActive(true);
                ItemBounsMarkListObject[FromID].transform.FindChild("ItemCount").GetComponent<UILabel>().text = "X" + ItemCount.ToString();
                ItemBounsMarkListObject[FromID].transform.FindChild("ItemName").GetComponent<UILabel>().text = Localization.instance.Get(iconfig.ItemName);
                UIItemIcon96.SetTexture(ItemBounsMarkListObject[FromID].transform.FindChild("ItemPic").GetComponent<UITexture>(), iconfig.ItemIcon);
                // Icon depth is forced to 10 to fix its draw order among the slot's widgets.
                ItemBounsMarkListObject[FromID].transform.FindChild("ItemPic").GetComponent<UITexture>().depth = 10;
            }
        }
    }

    void Update()
    {
        // Each factor oscillates around 1: Zoom1 spans 0.985 to 1.015 with a period of about 0.79
        // s, Zoom2 spans 0.98 to 1.02 with about 1.57 s, and Zoom3 spans 0.97 to 1.03 with about
        // 3.14 s.
        float Zoom1 = Mathf.Cos(Time.time * 8) * 0.015f + 1.0f;
        float Zoom2 = Mathf.Cos(Time.time * 4) * 0.02f + 1.0f;
        float Zoom3 = Mathf.Cos(Time.time * 2) * 0.03f + 1.0f;

        // Only x and y pulse; z keeps its captured base value.
        PickAniObject.transform.localScale = new Vector3(Zoom1 * PickAniObjectFirstZoom.x, Zoom1 * PickAniObjectFirstZoom.y, PickAniObjectFirstZoom.z);
        NewItemAniObject.transform.localScale = new Vector3(Zoom2 * NewItemAniObjectFirstZoom.x, Zoom2 * NewItemAniObjectFirstZoom.y, NewItemAniObjectFirstZoom.z);
        TitleAniObject.transform.localScale = new Vector3(Zoom3 * TitleAniObjectFirstZoom.x, Zoom3 * TitleAniObjectFirstZoom.y, TitleAniObjectFirstZoom.z);
    }
}
