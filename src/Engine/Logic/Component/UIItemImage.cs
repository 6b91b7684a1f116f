/*
 * CR_BattleItem wraps an item popup as a CoroutineReturn whose finished flag turns true when the
 * popup's animation ends. Create instantiates the "Prefabs/Item" prefab under the given parent,
 * plays a voice clip, sets the maid and item textures and stores the callback. On Start the popup
 * plays its UIAnimController once, then runs the callback before destroying itself.
 */
using UnityEngine;

public class CR_BattleItem : CoroutineReturn {
    bool m_isFinished = false;
    public CR_BattleItem(string maidPicName, string itemPicName, Transform parentTrans, string text) {
        UIItemImage.Create(maidPicName, itemPicName, parentTrans, text, OnFinished);
    }
    void OnFinished() {
        m_isFinished = true;
    }
    /// <summary>
    /// The getter reports only m_isFinished; the setter forwards to the base, so setting it does
    /// not change what is read back.
    /// </summary>
    public override bool finished {
        get {
            return m_isFinished;
        }
        set {
            base.finished = value;
        }
    }
}

public class UIItemImage : MonoBehaviour {
    public UITexture m_texFira;
    public UITexture m_texItem;
    public UISprite m_spBubble1;
    public UISprite m_spBubble2;
    public UILabel m_lbSkill;
    public int m_maidCount;
    /// <summary>
    /// Guards Play so the animation starts only once.
    /// </summary>
    bool m_isPlaying = false;
    System.Action m_onFinished;

    public static void Create(string maidPicName, string itemPicName, Transform parentTrans, string text, System.Action onFinished) {
        UIItemImage itemImage = null;
        GameObject goItem = Resources.Load("Prefabs/Item") as GameObject;
        Transform tItem = MonoUtil.CreatePrefab(goItem, "BattleItem", parentTrans);
        itemImage = tItem.GetComponent<UIItemImage>();
        MonoSingleton<AudioManager>.ins.PlayVOX("Fira_04", 0f);
        UINPCIcon512.SetTexture(itemImage.m_texFira, maidPicName);
        UIItemIcon96.SetTexture(itemImage.m_texItem, itemPicName);
        itemImage.m_onFinished = onFinished;
    }

    void Start() {
        Play();
    }

    void Play() {
        if (m_isPlaying)
            return;
        m_isPlaying = true;
        UIAnimController ac = GetComponent<UIAnimController>();
        ac.Play(OnFinished);
    }

    void OnFinished() {
        // The callback runs before Destroy, so the waiting CR_BattleItem is marked finished first.
        if (m_onFinished != null)
            m_onFinished();
        UnityEngine.Object.Destroy(gameObject);
    }
}
