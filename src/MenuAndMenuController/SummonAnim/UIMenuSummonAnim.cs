/*
 * Plays a summon sequence and then reveals each summoned maid. Initialize resolves the ids and
 * starts PlayAnim. PlayAnim shows a hint and an NPC image, waits for a click, plays the exit and
 * summon animations, then loops over the maids. For each maid it loads the picture, sets stars and
 * voice, plays the reveal and waits for a click. Local flags cleared by animation and load
 * callbacks pace each step. m_waitingForClick is released by OnClicked. It ends by unloading
 * through the MenuSummonAnim singleton so the stored callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMenuSummonAnim : MenuRootController
{
    public UITexture m_texMaid;
    public UIAnimController m_animSummon;
    public UIAnimController m_animGetMaid;
    public Transform m_transStar;
    public UIGrid m_starGrid;
    public UICenterGrid m_centerGrid;
    public UITexture m_texFira;
    public UILabel m_lbHint;
    public UIAnimController m_animFiraIn;
    public UIAnimController m_animFiraOut;

    bool m_waitingForClick;

    List<MaidConfigure> m_maidConfList = new List<MaidConfigure>();

    public void Initialize(int[] maidIDs, string chipName)
    {
        m_maidConfList.Clear();
        for (int i = 0; i < maidIDs.Length; ++i)
        {
            // A missing id adds null to the list rather than being skipped.
            m_maidConfList.Add(StaticConfigure.ins.maids.Find(x => x.id == maidIDs[i]));
        }

        StartCoroutine(PlayAnim(chipName));
    }

    IEnumerator PlayAnim(string chipName)
    {
        // With no chip name the default hint key is used; otherwise the chip name fills the format
        // slot of the other hint.
        if (string.IsNullOrEmpty(chipName))
            m_lbHint.text = Localization.instance.Get("BTL_SummonHintDef");
        else
            m_lbHint.text = string.Format(Localization.instance.Get("BTL_SummonHint"), chipName);

        bool loading = true;
        // The connecting overlay covers the wait for the NPC texture.
        Singleton<CKResCache>.ins.LoadNPC512("npc_fira_5", (CKResMgr.CKRes res) =>
        {
            m_texFira.mainTexture = res.m_obj as Texture;
            loading = false;
        });

        Singleton<MenuConnecting>.ins.Show();
        while (loading) yield return null;

        Singleton<MenuConnecting>.ins.Hide();
        bool playing = true;
        m_animFiraIn.Play(() =>
        {
            playing = false;
        });
        while (playing) yield return null;

        // The summon itself does not start until the player clicks after the NPC intro.
        m_waitingForClick = true;
        while (m_waitingForClick) yield return null;

        playing = true;
        m_animFiraOut.Play(() =>
        {
            playing = false;
        });
        while (playing) yield return null;

        playing = true;
        m_animSummon.Play(() =>
        {
            playing = false;
        });
        while (playing) yield return null;

        // Locates the first PlayVOX frame of the reveal animation once; only that frame's audio is
        // retargeted for each maid.
        UIAnimFrame animFrameVOX = null;
        foreach (var data in m_animGetMaid.m_animDatas)
        {
            foreach (var frame in data.m_frames)
            {
                if (frame.m_type == E_UIAnimType.PlayVOX)
                {
                    animFrameVOX = frame;
                    break;
                }
            }

            if (animFrameVOX != null)
                break;
        }

        while (m_maidConfList.Count > 0)
        {
            bool texLoading = true;
            // Texture loading overlaps the star and voice setup for the same maid.
            Singleton<CKResCache>.ins.LoadMaid512Whole(m_maidConfList[0].pic1, (CKResMgr.CKRes res) =>
            {
                m_texMaid.mainTexture = res.m_obj as Texture;
                texLoading = false;
            });

            Singleton<MenuConnecting>.ins.Show();

            // Old stars are cleared before the grid is rebuilt from this maid's rarity and
            // soul-combine flag, then recentred.
            MonoUtil.SetChildCount(m_starGrid.transform, null, 0);
            UIMaidDetails.SetMaidStar(m_starGrid, m_maidConfList[0].rarity, m_maidConfList[0].canSoulCombine, m_transStar);
            m_centerGrid.Recenter();

            if (animFrameVOX != null)
            {
                // For a voice of "abc" the reveal plays "abc_07".
                animFrameVOX.m_audioName = m_maidConfList[0].voice + "_07";
            }

            while (texLoading) yield return null;

            Singleton<MenuConnecting>.ins.Hide();

            playing = true;
            m_animGetMaid.Play(() =>
            {
                playing = false;
            });
            while (playing) yield return null;

            // The current maid is removed before the click wait, so the last click leaves the
            // loop.
            m_maidConfList.RemoveAt(0);

            m_waitingForClick = true;
            while (m_waitingForClick) yield return null;
        }

        Singleton<MenuSummonAnim>.ins.Unload();
    }

    void OnClicked(GameObject go)
    {
        m_waitingForClick = false;
    }
}
