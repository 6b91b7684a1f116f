/*
 * Animates feeding material maids into a target maid. Initialize stores the maids, writes the
 * max-level label and starts PlayAnim. PlayAnim loads the target texture and then each material
 * texture one by one. It plays the animation and waits for a click through OnClicked. It then
 * unloads, or moves to the evolve animation when the form changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMenuSoulGiveAnim : MenuRootController
{
    public UITexture m_texTarget;
    public UITexture[] m_texMaterials;
    public UIAnimController m_anim;
    public UILabel m_lbMaxLevel;

    MaidInfo m_target;
    MaidInfo[] m_materials;
    MaidInfo m_targetAfter;

    bool m_waitingForClick;

    public void Initialize(MaidInfo target, MaidInfo[] materials, MaidInfo targetAfter)
    {
        m_target = target;
        m_materials = materials;
        m_targetAfter = targetAfter;

        // Shows the cap change, e.g. "Max Lv 50 -> 60".
        m_lbMaxLevel.text = string.Format("Max Lv {0} -> {1}", m_target.CurMaxLevel, m_targetAfter.CurMaxLevel);

        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        bool loading = true;
        // The target texture loads while the voice frames are set up; loading is reused later for
        // each material.
        Singleton<CKResCache>.ins.LoadMaid512Whole(m_target.SpriteName, (CKResMgr.CKRes res) =>
        {
            m_texTarget.mainTexture = res.m_obj as Texture;
            loading = false;
        });

        Singleton<MenuConnecting>.ins.Show();

        foreach (var data in m_anim.m_animDatas)
        {
            foreach (var frame in data.m_frames)
            {
                if (frame.m_type == E_UIAnimType.PlayVOX)
                {
                    // Every PlayVOX frame gets the resulting maid's voice with "_08"; when the
                    // resulting form is 0 the name is empty.
                    frame.m_audioName = m_targetAfter.form != 0 ? m_targetAfter.CachedConf.voice + "_08" : string.Empty;
                }
            }
        }

        while (loading) yield return null;

        for (int i = 0; i < m_texMaterials.Length; i++)
        {
            // Slots beyond the material count are hidden: with 5 slots and 2 materials, slots 0
            // and 1 load and 2 to 4 are turned off. The toggled object is the texture's
            // grandparent.
            if (i >= m_materials.Length)
            {
                m_texMaterials[i].cachedTransform.parent.parent.gameObject.SetActive(false);
                continue;
            }

            m_texMaterials[i].cachedTransform.parent.parent.gameObject.SetActive(true);

            loading = true;
            // Each load is awaited before i advances, so the callback writes into the slot for the
            // current i.
            Singleton<CKResCache>.ins.LoadMaid512Whole(m_materials[i].SpriteName, (CKResMgr.CKRes res) =>
            {
                m_texMaterials[i].mainTexture = res.m_obj as Texture;
                loading = false;
            });

            while (loading) yield return null;
        }

        Singleton<MenuConnecting>.ins.Hide();

        bool playing = true;
        m_anim.Play(() =>
        {
            playing = false;
        });
        while (playing) yield return null;

        m_waitingForClick = true;
        while (m_waitingForClick) yield return null;

        // An unchanged form just closes; a changed one routes through the menu singleton so its
        // fade leads into the evolve animation.
        if (m_targetAfter.form == m_target.form)
        {
            Unload();
        }
        else
        {
            Singleton<MenuSoulGiveAnim>.ins.UnloadAndEvolve(m_target, m_targetAfter);
        }
    }

    void OnClicked(GameObject go)
    {
        m_waitingForClick = false;
    }
}
