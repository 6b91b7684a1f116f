/*
 * Plays the gacha draw animation, then reveals each drawn maid in turn. Initialize turns ids into
 * configurations and starts the PlayAnim coroutine. PlayAnim waits on animation callbacks and
 * texture loads through flags that callbacks clear. It waits on m_waitingForClick, which OnClicked
 * clears. m_playing is shared between the coroutine and OnClicked, so a click can end an animation
 * wait early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMenuGachaAnim : MenuRootController
{
    public UITexture m_texMaid;
    public UIAnimController m_animGacha;
    public UIAnimController m_animGetMaid;
    public Transform m_transStar;
    public UIGrid m_starGrid;
    public UICenterGrid m_centerGrid;
    public Transform m_transParticleRoot;

    bool m_waitingForClick;
    bool m_playing;
    /// <summary>
    /// Maids still to be revealed; index 0 is always the current one, removed after it is shown.
    /// </summary>
    List<MaidConfigure> m_maidConfList = new List<MaidConfigure>();

    public void Initialize(int[] maidIDs)
    {
        m_maidConfList.Clear();
        for (int i = 0; i < maidIDs.Length; ++i)
        {
            // Find returns null for an id with no matching configuration, and that null stays in
            // the list.
            m_maidConfList.Add(StaticConfigure.ins.maids.Find(x => x.id == maidIDs[i]));
        }

        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        m_playing = true;
        m_animGacha.Play(() =>
        {
            m_playing = false;
        });
        while (m_playing) yield return null;

        // Finds the first PlayVOX frame in the get-maid animation once. Its audio name is
        // rewritten for each maid before that animation plays.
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
            // The texture load starts before the star grid and voice are set up, so both happen
            // while it downloads; texLoading is a fresh local for each maid.
            Singleton<CKResCache>.ins.LoadMaid512Whole(m_maidConfList[0].pic1, (CKResMgr.CKRes res) =>
            {
                m_texMaid.mainTexture = res.m_obj as Texture;
                texLoading = false;
            });

            Singleton<MenuConnecting>.ins.Show();

            // Stars from the previous maid are removed before the grid is rebuilt for this maid's
            // rarity, then the grid is recentred on the new star count.
            MonoUtil.SetChildCount(m_starGrid.transform, null, 0);
            UIMaidDetails.SetMaidStar(m_starGrid, m_maidConfList[0].rarity, m_maidConfList[0].canSoulCombine, m_transStar);
            m_centerGrid.Recenter();

            if (animFrameVOX != null)
            {
                // A maid whose voice is "abc" plays "abc_07".
                animFrameVOX.m_audioName = m_maidConfList[0].voice + "_07";
            }

            while (texLoading) yield return null;

            Singleton<MenuConnecting>.ins.Hide();

            m_playing = true;
            m_animGetMaid.Play(() =>
            {
                m_playing = false;
            });
            while (m_playing) yield return null;

            // Removal happens before the click wait, so the loop ends after the last maid's click.
            m_maidConfList.RemoveAt(0);

            // Set only here, so a click made while the animation played does not skip this wait.
            m_waitingForClick = true;
            while (m_waitingForClick) yield return null;
        }

        Unload();
    }

    /// <summary>
    /// Always releases a pending click wait. If an animation is playing and particles exist, it
    /// logs a skip, removes the particles and clears m_playing so PlayAnim stops waiting.
    /// </summary>
    void OnClicked(GameObject go)
    {
        m_waitingForClick = false;

        if (m_playing == true && m_transParticleRoot.childCount > 0)
        {
            // Elapsed time is sent in tenths of a second: 3.47 seconds becomes 34.
            MonoSingleton<WWWConnect>.ins.LogDMPTutorialSkipAction("AnimGacha", 0, (int)(m_animGacha.TimeSinceStart * 10), -1);
            MonoUtil.SetChildCount(m_transParticleRoot, null, 0);
            m_playing = false;
        }
    }

    void OnTopRightClicked()
    {
        // Same logging as a skip in OnClicked but with 1 as the second argument; it then unloads
        // at once without waiting for the coroutine.
        MonoSingleton<WWWConnect>.ins.LogDMPTutorialSkipAction("AnimGacha", 1, (int)(m_animGacha.TimeSinceStart * 10), -1);
        Unload();
    }
}
