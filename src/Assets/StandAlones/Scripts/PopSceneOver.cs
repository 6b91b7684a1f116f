/*
 * Runs the end-of-stage result panel. Awake clones four reward slots and five item slots from
 * hidden templates. Init, which needs those clones, fills them from the current stage's config and
 * resets the animated counters. Update counts the gold, FP and real-gold labels up to their
 * targets and pulses three objects. Each close path removes spawned star sprites, sets Message to
 * 102 and fades to black; the fade callback sets Message to 101, which OnPanelPress checks to
 * ignore further presses.
 */
using Mobage;
using SimpleJson;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PopSceneOver : MonoBehaviour
{
    public GameObject ItemBounsMarkSrc;
    private GameObject[] ItemBounsMarkListObject;
    public GameObject ItemBounsMarkSrcPanel;
    public GameObject BounsMarkSrc;
    private GameObject[] BounsMarkListObject;
    public GameObject BounsMarkSrcPanel;
    /// <summary>
    /// Panel state: Init sets 100, a close sets 102 (0x66) when the fade starts, and the fade
    /// callback sets 101 (0x65) when it ends.
    /// </summary>
    public int Message = 100;
    public GameObject PickAniObject;
    /// <summary>
    /// Scales recorded in Awake, so Update can scale each pulsing object around its original size
    /// instead of compounding the change every frame.
    /// </summary>
    private Vector3 PickAniObjectFirstZoom;
    public GameObject NewItemAniObject;
    private Vector3 NewItemAniObjectFirstZoom;
    public GameObject TitleAniObject;
    private Vector3 TitleAniObjectFirstZoom;
    public GameObject StagePanel0;
    private Vector3 StagePanel0Pos;
    public GameObject StagePanel1;
    private Vector3 StagePanel1Pos;
    public UILabel GoldNum;
    public UILabel FpNum;
    public UILabel RealGoldNum;
    /// <summary>
    /// Displayed counter values, raised each frame in Update until they reach the stage's reward
    /// totals; Init resets them to zero.
    /// </summary>
    private int CurrentGoldNum;
    private int CurrentFpNum;
    private int CurrentRealGoldNum;
    /// <summary>
    /// Star prefab passed to UIMaidDetails.SetMaidStar. It is loaded once in Awake, and only when
    /// not already set.
    /// </summary>
    private Transform m_starPref;

    /// <summary>
    /// Must run before Init, because Init indexes BounsMarkListObject[0..3] and
    /// ItemBounsMarkListObject[0..4], which are created here.
    /// </summary>
    private void Awake()
    {
        if (m_starPref == null)
        {
            m_starPref = Resources.Load("SceneRes/UIPreFab/Stars13", typeof(Transform)) as Transform;
        }
        this.PickAniObjectFirstZoom = this.PickAniObject.transform.localScale;
        this.NewItemAniObjectFirstZoom = this.NewItemAniObject.transform.localScale;
        this.TitleAniObjectFirstZoom = this.TitleAniObject.transform.localScale;
        this.StagePanel0Pos = this.StagePanel0.transform.localPosition;
        this.StagePanel1Pos = this.StagePanel1.transform.localPosition;
        this.BounsMarkListObject = new GameObject[4];
        for (int i = 0; i < this.BounsMarkListObject.Length; i++)
        {
            // Each clone goes under the template's own parent so that parent's UIGrid lays it out,
            // with scale and position reset so the grid starts from a clean state.
            this.BounsMarkListObject[i] = UnityEngine.Object.Instantiate(this.BounsMarkSrc) as GameObject;
            this.BounsMarkListObject[i].transform.parent = this.BounsMarkSrc.transform.parent;
            this.BounsMarkListObject[i].transform.localScale = new Vector3(1f, 1f, 1f);
            this.BounsMarkListObject[i].transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        // The template is hidden so only the four clones show; repositionNow asks the grid to lay
        // out the new children.
        this.BounsMarkSrc.SetActive(false);
        this.BounsMarkSrcPanel.GetComponent<UIGrid>().repositionNow = true;
        this.ItemBounsMarkListObject = new GameObject[5];
        for (int j = 0; j < this.ItemBounsMarkListObject.Length; j++)
        {
            this.ItemBounsMarkListObject[j] = UnityEngine.Object.Instantiate(this.ItemBounsMarkSrc) as GameObject;
            this.ItemBounsMarkListObject[j].transform.parent = this.ItemBounsMarkSrc.transform.parent;
            this.ItemBounsMarkListObject[j].transform.localScale = new Vector3(1f, 1f, 1f);
            this.ItemBounsMarkListObject[j].transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        this.ItemBounsMarkSrc.SetActive(false);
        this.ItemBounsMarkSrcPanel.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Clears the star sprites that SetMaidStar added under each of the four reward slots' "Stars"
    /// child. This lets the next Init add stars to an empty grid rather than on top of old ones.
    /// </summary>
    private void DestroyStar()
    {
        for (int i = 0; i < 4; i++)
        {
            Transform transform = this.BounsMarkListObject[i].transform.FindChild("Stars");
            // The count comes from the UISprite components found under "Stars", and that many
            // children are destroyed by index. Destroy is deferred to the end of the frame, so
            // indexes stay valid during the loop.
            int length = transform.GetComponentsInChildren<UISprite>().Length;
            for (int j = 0; j < length; j++)
            {
                UnityEngine.Object.Destroy(transform.GetChild(j).gameObject);
            }
        }
    }

    /// <summary>
    /// Close path used after a friend request succeeds. It does the same teardown and 102-then-101
    /// message sequence as the other close paths.
    /// </summary>
    private void DestroyAction()
    {
        DestroyStar();
        this.Message = 102;
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () => this.Message = 101, false);
    }

    /// <summary>
    /// Server callback for the friend request. The confirmation box is shown only when
    /// StandardErrorHandler returns false, and closing that box runs DestroyAction.
    /// </summary>
    private void GetFriendBackMessage(JsonObject data)
    {
        if (!ErrorCodeExtension.StandardErrorHandler(data, null))
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_AddFriendAccept"), null, UIWidget.Pivot.Center, new Action(this.DestroyAction), 0, E_ModalLayer.System);
        }
    }

    /// <summary>
    /// Result of the add-friend message box. If the player declines, the panel closes at once. If
    /// the player accepts, the panel closes only later, through GetFriendBackMessage and
    /// DestroyAction.
    /// </summary>
    private void OverClosePanel(bool AddFriend)
    {
        if (AddFriend)
        {
            // The friend request goes out only when the connection is not Local, so in Local state
            // accepting sends nothing and starts no close.
            if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
            {
                JsonObject obj2 = new JsonObject();
                obj2.Add("nTargetID", Singleton<PlayerInfoManager>.ins.AssistInfo.nDBID);
                MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.friendRequest", obj2, E_SignalType.OnFriend, new Action<JsonObject>(this.GetFriendBackMessage));
            }
        }
        else
        {
            this.DestroyStar();
            this.Message = 0x66;
            Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () => this.Message = 0x65, false);
        }
    }

    /// <summary>
    /// Resets the counters and labels to zero and then fills the slots. If CurrentInfoData or
    /// CurrentSceneConfig is null, it only does the reset and leaves the slots as they were.
    /// </summary>
    public void Init()
    {
        this.Message = 100;
        this.CurrentGoldNum = 0;
        this.CurrentFpNum = 0;
        this.CurrentRealGoldNum = 0;
        this.GoldNum.text = "0";
        this.FpNum.text = "0";
        this.RealGoldNum.text = "0";
        if ((MonoSingleton<LoadMap>.ins.CurrentInfoData != null) && (MonoSingleton<LoadMap>.ins.CurrentSceneConfig != null))
        {
            // When firstCompeleted is 0, the four first-clear rewards (LevelRewardType/Item/Amount
            // 1 to 4) are shown in StagePanel0. Otherwise that panel is hidden, and StagePanel1 is
            // raised by 150 local units to take its place.
            if (MonoSingleton<LoadMap>.ins.CurrentInfoData.firstCompeleted == 0)
            {
                this.StagePanel0.SetActive(true);
                this.SetItemObject(this.BounsMarkListObject[0], MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardType1, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsItem1, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardAmount1);
                this.SetItemObject(this.BounsMarkListObject[1], MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardType2, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsItem2, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardAmount2);
                this.SetItemObject(this.BounsMarkListObject[2], MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardType3, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsItem3, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardAmount3);
                this.SetItemObject(this.BounsMarkListObject[3], MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardType4, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsItem4, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardAmount4);
                this.BounsMarkSrcPanel.GetComponent<UIGrid>().repositionNow = true;
                this.StagePanel1.transform.localPosition = new Vector3(this.StagePanel1Pos.x, this.StagePanel1Pos.y, this.StagePanel1Pos.z);
            }
            else
            {
                this.StagePanel0.SetActive(false);
                this.StagePanel1.transform.localPosition = new Vector3(this.StagePanel1Pos.x, this.StagePanel1Pos.y + 150f, this.StagePanel1Pos.z);
            }
            // Each of the five level items looks up a count through FindObjectFromHash and passes
            // it to SetItemObjectFromID, which hides the slot unless that count is above zero.
            int fromHash = 0;
            fromHash = MonoSingleton<LoadMap>.ins.FindObjectFromHash(MapObjectType.ItemObject, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem1ID);
            this.SetItemObjectFromID(MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem1ID, fromHash, 0);
            fromHash = MonoSingleton<LoadMap>.ins.FindObjectFromHash(MapObjectType.ItemObject, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem2ID);
            this.SetItemObjectFromID(MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem2ID, fromHash, 1);
            fromHash = MonoSingleton<LoadMap>.ins.FindObjectFromHash(MapObjectType.ItemObject, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem3ID);
            this.SetItemObjectFromID(MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem3ID, fromHash, 2);
            fromHash = MonoSingleton<LoadMap>.ins.FindObjectFromHash(MapObjectType.ItemObject, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem4ID);
            this.SetItemObjectFromID(MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem4ID, fromHash, 3);
            fromHash = MonoSingleton<LoadMap>.ins.FindObjectFromHash(MapObjectType.ItemObject, MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem5ID);
            this.SetItemObjectFromID(MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelItem5ID, fromHash, 4);
            this.ItemBounsMarkSrcPanel.GetComponent<UIGrid>().repositionNow = true;
            if (MonoSingleton<LoadMap>.ins.NewItem)
            {
                this.NewItemAniObject.SetActive(true);
            }
            else
            {
                this.NewItemAniObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Presses are ignored while Message is 102 or 101, so a close already under way cannot be
    /// started again.
    /// </summary>
    private void OnPanelPress()
    {
        if ((this.Message != 0x66) && (this.Message != 0x65))
        {
            // Priority order: an m_onClose handler closes at once. Otherwise, an assist player who
            // is not yet a friend gets the add-friend prompt. Otherwise, whether the assist player
            // is already a friend or there is none, the panel closes with NoFriendBack set.
            if (MonoSingleton<LoadMap>.ins.m_onClose != null)
            {
                this.DestroyStar();
                this.Message = 0x66;
                Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () => this.Message = 0x65, false);
            }
            else if (Singleton<PlayerInfoManager>.ins.AssistInfo != null)
            {
                if (!Singleton<PlayerInfoManager>.ins.AssistInfo.bFriend)
                {
                    // The box's bool result goes to OverClosePanel, which either closes the panel
                    // or sends a friend request.
                    Singleton<MenuMessageBox>.ins.Show(Singleton<PlayerInfoManager>.ins.AssistInfo.sName + Localization.instance.Get("EXPLORE_AddAssistToFriend"), null, new Action<bool>(this.OverClosePanel), UIWidget.Pivot.Center, 0, E_ModalLayer.System);
                }
                else
                {
                    this.DestroyStar();
                    this.Message = 0x66;
                    MonoSingleton<LoadMap>.ins.NoFriendBack = true;
                    Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () => this.Message = 0x65, false);
                }
            }
            else
            {
                this.DestroyStar();
                this.Message = 0x66;
                MonoSingleton<LoadMap>.ins.NoFriendBack = true;
                Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () => this.Message = 0x65, false);
            }
        }
    }

    /// <summary>
    /// Fills one reward slot by ItemType: 1 item, 2 maid with rarity stars, 3 PVP maid piece, 4
    /// gacha ticket, 5 AP, 6 BP. The slot stays hidden when ItemID is 0 or less, or when ItemCount
    /// is negative; a count of 0 still shows as "X0".
    /// </summary>
    private void SetItemObject(GameObject ItemObj, int ItemType, int ItemID, int ItemCount)
    {
        // Hidden first, so a slot whose config has no reward stays hidden after an earlier Init
        // showed it.
        ItemObj.SetActive(false);
        if (ItemID > 0)
        {
            ItemConfigure configure = StaticConfigure.ins.items.Find(x => x.ItemId == ItemID);
            if (configure != null)
            {
                if (ItemCount >= 0)
                {
                    ItemObj.SetActive(true);
                    ItemObj.transform.FindChild("ItemCount").GetComponent<UILabel>().text = "X" + ItemCount.ToString();
                    // The type branches fill only name, icon and stars. An unknown type leaves the
                    // count visible alongside whatever name and picture the slot already had.
                    if (ItemType == 1)
                    {
                        ItemConfigure configure2 = StaticConfigure.ins.items.Find(x => x.ItemId == ItemID);
                        if (configure2 != null)
                        {
                            ItemObj.transform.FindChild("ItemName").GetComponent<UILabel>().text = Localization.instance.Get(configure2.ItemName);
                            UIItemIcon96.SetTexture(ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>(), configure2.ItemIcon);
                        }
                    }
                    else if (ItemType == 2)
                    {
                        MaidConfigure configure3 = StaticConfigure.ins.maids.Find(x => x.id == ItemID);
                        if (configure3 != null)
                        {
                            UIMaidDetails.SetMaidStar(ItemObj.transform.FindChild("Stars").GetComponent<UIGrid>(), configure3.rarity, 0, m_starPref);
                            ItemObj.transform.FindChild("ItemName").GetComponent<UILabel>().text = Localization.instance.Get(configure3.name);
                            UIMaidIcon128.SetTexture(ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>(), configure3.pic1);
                        }
                    }
                    else if (ItemType == 3)
                    {
                        PVPMaidConfigure configure4 = StaticConfigure.ins.pvpMaidConf.Find(x => x.id == ItemID);
                        if (configure4 != null)
                        {
                            ItemObj.transform.FindChild("ItemName").GetComponent<UILabel>().text = Localization.instance.Get(configure4.name);
                            UIChipIcon128.SetTexture(ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>(), configure4.pieceIcon);
                        }
                    }
                    else if (ItemType == 4)
                    {
                        ItemObj.transform.FindChild("ItemName").GetComponent<UILabel>().text = Localization.instance.Get("BAG_GetGacha");
                        UIItemIcon96.SetTexture(ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>(), "player_gachaTicket");
                    }
                    else if (ItemType == 5)
                    {
                        ItemObj.transform.FindChild("ItemName").GetComponent<UILabel>().text = "AP";
                        UIItemIcon96.SetTexture(ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>(), "ap");
                    }
                    else if (ItemType == 6)
                    {
                        ItemObj.transform.FindChild("ItemName").GetComponent<UILabel>().text = "BP";
                        UIItemIcon96.SetTexture(ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>(), "bp");
                    }
                    // The icon depth is set to 10 for every shown item-config slot, whatever its
                    // type.
                    ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>().depth = 10;
                }
            }
            else if (ItemCount >= 0)
            {
                // Fallback when ItemID is not found in the item config: the slot is shown as a
                // maid. Name, picture and stars are filled only if the maid lookup also succeeds.
                ItemObj.SetActive(true);
                ItemObj.transform.FindChild("ItemCount").GetComponent<UILabel>().text = "X" + ItemCount.ToString();
                MaidConfigure configure5 = StaticConfigure.ins.maids.Find(x => x.id == ItemID);
                if (configure5 != null)
                {
                    UIMaidDetails.SetMaidStar(ItemObj.transform.FindChild("Stars").GetComponent<UIGrid>(), configure5.rarity, 0, m_starPref);
                    ItemObj.transform.FindChild("ItemName").GetComponent<UILabel>().text = Localization.instance.Get(configure5.name);
                    UIMaidIcon128.SetTexture(ItemObj.transform.FindChild("ItemPic").GetComponent<UITexture>(), configure5.pic1);
                }
            }
        }
    }

    /// <summary>
    /// Fills item slot FromID (0 to 4) from the item config. The slot is shown only if the item
    /// exists and ItemCount is above 0, unlike SetItemObject, which also shows a count of 0.
    /// </summary>
    private void SetItemObjectFromID(int ItemID, int ItemCount, int FromID)
    {
        this.ItemBounsMarkListObject[FromID].SetActive(false);
        if (ItemID > 0)
        {
            ItemConfigure configure = StaticConfigure.ins.items.Find(x => x.ItemId == ItemID);
            if ((configure != null) && (ItemCount > 0))
            {
                this.ItemBounsMarkListObject[FromID].SetActive(true);
                this.ItemBounsMarkListObject[FromID].transform.FindChild("ItemCount").GetComponent<UILabel>().text = "X" + ItemCount.ToString();
                this.ItemBounsMarkListObject[FromID].transform.FindChild("ItemName").GetComponent<UILabel>().text = Localization.instance.Get(configure.ItemName);
                UIItemIcon96.SetTexture(this.ItemBounsMarkListObject[FromID].transform.FindChild("ItemPic").GetComponent<UITexture>(), configure.ItemIcon);
                this.ItemBounsMarkListObject[FromID].transform.FindChild("ItemPic").GetComponent<UITexture>().depth = 10;
            }
        }
    }

    /// <summary>
    /// Animates the reward counters and the three pulsing objects every frame.
    /// </summary>
    private void Update()
    {
        // Pulse factors are 1 ± 0.015 at 8 rad/s, 1 ± 0.02 at 4 rad/s and 1 ± 0.03 at 2 rad/s. For
        // example, at Time.time 0 all three are at their peak, 1.015, 1.02 and 1.03.
        float x = (Mathf.Cos(Time.time * 8f) * 0.015f) + 1f;
        float num2 = (Mathf.Cos(Time.time * 4f) * 0.02f) + 1f;
        float num3 = (Mathf.Cos(Time.time * 2f) * 0.03f) + 1f;
        if ((MonoSingleton<LoadMap>.ins.CurrentInfoData != null) && ((MonoSingleton<LoadMap>.ins.CurrentInfoData.firstCompeleted == 0) && (MonoSingleton<LoadMap>.ins.CurrentSceneConfig != null)))
        {
            // The labels are written before the counters advance, so each shows the previous
            // frame's value. The bracketed codes are NGUI colour tags that colour only the plus
            // sign.
            this.GoldNum.text = "[bffb22]+[ffffff]" + this.CurrentGoldNum;
            this.FpNum.text = "[bffb22]+[ffffff]" + this.CurrentFpNum;
            this.RealGoldNum.text = "[bffb22]+[ffffff]" + this.CurrentRealGoldNum;
            if (this.CurrentGoldNum < MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsCoin)
            {
                // The step is target × deltaTime, at least 1, so the count takes about one second
                // whatever the target. For example, with a target of 500 at deltaTime 0.016, it
                // adds 8 per frame. Once the counter reaches or passes the target, the else branch
                // sets it to the target exactly.
                this.CurrentGoldNum += Mathf.Max(1, (int) (Time.deltaTime * MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsCoin));
            }
            else
            {
                this.CurrentGoldNum = MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsCoin;
            }
            if (this.CurrentFpNum < MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsFP)
            {
                this.CurrentFpNum += Mathf.Max(1, (int) (Time.deltaTime * MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsFP));
            }
            else
            {
                this.CurrentFpNum = MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsFP;
            }
            if (this.CurrentRealGoldNum < MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsGold)
            {
                // Real gold steps 50 times faster. For example, with a target of 10 at deltaTime
                // 0.016, (int)(0.016 × 50 × 10) = 8, so it finishes in about two frames.
                this.CurrentRealGoldNum += Mathf.Max(1, (int) ((Time.deltaTime * 50f) * MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsGold));
            }
            else
            {
                this.CurrentRealGoldNum = MonoSingleton<LoadMap>.ins.CurrentSceneConfig.LevelRewardsGold;
            }
        }
        // Only x and y are pulsed; z keeps its original scale.
        this.PickAniObject.transform.localScale = new Vector3(x * this.PickAniObjectFirstZoom.x, x * this.PickAniObjectFirstZoom.y, this.PickAniObjectFirstZoom.z);
        this.NewItemAniObject.transform.localScale = new Vector3(num2 * this.NewItemAniObjectFirstZoom.x, num2 * this.NewItemAniObjectFirstZoom.y, this.NewItemAniObjectFirstZoom.z);
        this.TitleAniObject.transform.localScale = new Vector3(num3 * this.TitleAniObjectFirstZoom.x, num3 * this.TitleAniObjectFirstZoom.y, this.TitleAniObjectFirstZoom.z);
    }
}
