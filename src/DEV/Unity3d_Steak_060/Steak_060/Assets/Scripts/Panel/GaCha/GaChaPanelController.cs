/*
 * Runs the gacha panel: it shows the player's friendship points, lets the player start a draw and
 * shows the maid card that results. Awake registers the static instance and loads the MaidCard
 * prefab. Start wires the two buttons, then resets the panel and shows the points. Pressing the
 * delegate button hides it and plays the egg's head_shake animation. EggController later calls
 * ExpressData and GaChaResult, which show the card, relabel the button Reset and play the progress
 * frames. Pressing Reset runs Initiate again, which clears the cards and shows the egg.
 */
using Extension;

using UnityEngine;

public class GaChaPanelController : MonoBehaviour
{
    static GaChaPanelController mInstance;
    public DefaultFrameAnim m_Progress;
    public UIButton m_BtnDelegate;
    public Transform m_Egg;

    GameObject mMaidCardPrefab;
    public Transform m_MaidCardParent;

    public UIButton m_BtnBack;

    public UILabel m_LabFriendshipPoint;
    
    PlayerInfo mPlayerInfo;
    
	// Use this for initialization
	void Start ()
    {
        UIEventListener.Get(m_BtnDelegate.gameObject).onClick += this.OnButtonDelegateClick;
        UIEventListener.Get(m_BtnBack.gameObject).onClick += this.OnButtonBackClick;
        Initiate();
        ExpressData();
	}

    public static GaChaPanelController Instance()
    {
        return mInstance;
    }

    void Awake()
    {
        mInstance = this;
        mMaidCardPrefab = Resources.Load(Global.PREFAB_PATH_GACHA + "MaidCard") as GameObject;
        if (mMaidCardPrefab == null)
        {
            Debug.LogError("load maid card prefab error");
        }
    }

    void Initiate()
    {
        ClearMaidCard();
        
        // Restores the localised label. OnButtonDelegateClick tells the Reset state apart by
        // comparing this text with the literal "Reset" that GaChaResult writes.
        m_BtnDelegate.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("pam_delegate");
        string[] sprite_names = { "Effects_Textures_235-1", "Effects_Textures_236-1" };
        // A two-frame effect at 0.2 s per frame; Initiate leaves it hidden until GaChaResult calls
        // Play.
        m_Progress.Initiate(sprite_names, 0.20f);

        m_Egg.GetComponent<EggController>().Initiate();
        DataCenter dc = SingletonProvider<DataCenter>.Instance;
        mPlayerInfo = dc.PlayerInfo;
    }

    public void ExpressData()
    {
        this.m_LabFriendshipPoint.text = Localization.instance.Get("pam_friendship_point") + " : " + mPlayerInfo.profile.FP;
    }

    void OnButtonDelegateClick(GameObject go)
    {
        string label = go.transform.FindChild("Label").GetComponent<UILabel>().text;
        if(label == "Reset")
        {
            Initiate();
        }
        else
        {
            m_BtnDelegate.gameObject.SetActive(false);
            Animation an = m_Egg.animation;
            // WrapMode.Once plays the shake a single time, and the IsPlaying check stops a second
            // press from restarting it.
            an["head_shake"].wrapMode = WrapMode.Once;
            if (!an.IsPlaying("head_shake"))
                an.Play("head_shake");
        }
    }

    void OnButtonBackClick(GameObject go)
    {
        Singleton<MenuGacha>.ins.Unload();
    }

    public void GaChaResult(int maid_id)
    {
        m_BtnDelegate.gameObject.SetActive(true);
        m_BtnDelegate.transform.FindChild("Label").GetComponent<UILabel>().text = "Reset";
        DoMaidCard(maid_id);
        m_Progress.Play();
    }

    public void DoMaidCard(int maid_id)
    {
        GameObject obj = (GameObject)Instantiate(mMaidCardPrefab);
        Transform tr = obj.transform;
        tr.parent = this.m_MaidCardParent;
        tr.localPosition = Vector3.zero;
        tr.localRotation = Quaternion.identity;
        tr.localScale = Vector3.one;
        MaidCardController mcc = obj.GetComponent<MaidCardController>();
        mcc.Initiate(maid_id);
        mcc.ExpressData();
    }

    public void ClearMaidCard()
    {
        foreach (GameObject go in m_MaidCardParent.GetChilds())
        {
            Destroy(go);
        }
    }
}
