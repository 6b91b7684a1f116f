/*
 * Plays the combine result for one maid pair. Initialize stops any earlier run and starts
 * PlayAnim, which loads both portraits while the connecting overlay is shown and fills in the
 * name, stars and attribute changes. It then plays the animation and waits for a click through
 * OnClicked before unloading the menu.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 女仆灵魂合成动画：合成前后的女仆、星级和属性变化
/// </summary>
public class UIMenuCombineAnim : MenuRootController
{
    public UIAnimController m_anim;
    public UITexture m_texBefore;
    public UITexture m_texAfter;
    public UIGrid m_starGridBefore;
    public UIGrid m_starGridAfter;
    public UILabel m_lbName;
    public UIMaidAttributes m_maidAttrs;

    private MaidInfo m_before;
    private MaidInfo m_after;
    private bool m_waitingForClick;

    public void Initialize(MaidInfo before, MaidInfo after)
    {
        m_before = before;
        m_after = after;
        StopAllCoroutines();
        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        foreach (var data in m_anim.m_animDatas)
        {
            foreach (var frame in data.m_frames)
            {
                if (frame.m_type == E_UIAnimType.PlayVOX)
                {
                    // Every voice frame gets the resulting maid's voice name with the _08 suffix;
                    // when her form is 0 the name is empty instead.
                    frame.m_audioName = m_after.form != 0 ? m_after.CachedConf.voice + "_08" : string.Empty;
                }
            }
        }

        Singleton<MenuConnecting>.ins.Show();

        bool loadingBefore = true;
        // Both loads run at once; each callback clears its own flag, and the loop below waits
        // until both have arrived, so the textures are set before anything is shown.
        Singleton<CKResCache>.ins.LoadMaid512Whole(m_before.SpriteName, (CKResMgr.CKRes res) =>
        {
            m_texBefore.mainTexture = res.m_obj as Texture;
            loadingBefore = false;
        });
        bool loadingAfter = true;
        Singleton<CKResCache>.ins.LoadMaid512Whole(m_after.SpriteName, (CKResMgr.CKRes res) =>
        {
            m_texAfter.mainTexture = res.m_obj as Texture;
            loadingAfter = false;
        });

        while (loadingBefore || loadingAfter)
        {
            yield return null;
        }

        m_lbName.text = m_after.CachedConf.FullName;
        UIMaidDetails.SetMaidStar(m_starGridBefore, m_before.CachedConf.rarity, m_before.CachedConf.canSoulCombine);
        UICenterGrid.CenterGrid(m_starGridBefore);
        UIMaidDetails.SetMaidStar(m_starGridAfter, m_after.CachedConf.rarity, m_after.CachedConf.canSoulCombine);
        UICenterGrid.CenterGrid(m_starGridAfter);
        m_maidAttrs.SetMaidChange(m_before, m_after);

        Singleton<MenuConnecting>.ins.Hide();

        bool playing = true;
        m_anim.Play(() => playing = false);
        while (playing)
        {
            yield return null;
        }

        // Set only after the animation ends, so a click during playback is overwritten here and
        // cannot skip the wait.
        m_waitingForClick = true;
        while (m_waitingForClick)
        {
            yield return null;
        }

        Unload();
    }

    void OnClicked(GameObject go)
    {
        m_waitingForClick = false;
    }
}
