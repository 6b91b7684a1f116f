/*
 * Plays evolution results one pair at a time. Initialize copies both lists, so removing shown
 * pairs leaves the caller's lists untouched, and restarts PlayAnim. For the pair at the head of
 * the lists it loads both portraits under the connecting overlay, sets the voice, shows the name
 * and attribute changes, plays the animation and waits for a click through OnClicked. After the
 * last pair the menu unloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 女仆进化动画：进化前的形态变为进化后的形态，显示属性变化
/// </summary>
public class UIMenuEvolveAnim : MenuRootController
{
    public UIAnimController m_anim;
    public UITexture m_texBefore;
    public UITexture m_texAfter;
    public UILabel m_lbName;
    public UIMaidAttributes m_maidAttrs;

    private List<MaidInfo> m_maidsBefore;
    private List<MaidInfo> m_maidsAfter;
    private bool m_waitingForClick;

    public void Initialize(List<MaidInfo> maidsBefore, List<MaidInfo> maidsAfter)
    {
        m_maidsBefore = new List<MaidInfo>(maidsBefore);
        m_maidsAfter = new List<MaidInfo>(maidsAfter);
        StopAllCoroutines();
        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        // Only the first voice frame found is reused and retargeted for each pair; without one, no
        // voice name is set.
        UIAnimFrame voxFrame = null;
        foreach (var data in m_anim.m_animDatas)
        {
            foreach (var frame in data.m_frames)
            {
                if (frame.m_type == E_UIAnimType.PlayVOX)
                {
                    voxFrame = frame;
                    break;
                }
            }
            if (voxFrame != null)
            {
                break;
            }
        }

        // Pairs are matched by index and the loop stops when either list runs out, so with 3
        // before and 2 after entries only two pairs are shown.
        while (m_maidsBefore.Count > 0 && m_maidsAfter.Count > 0)
        {
            MaidInfo before = m_maidsBefore[0];
            MaidInfo after = m_maidsAfter[0];

            Singleton<MenuConnecting>.ins.Show();

            bool loadingBefore = true;
            Singleton<CKResCache>.ins.LoadMaid512Whole(before.SpriteName, (CKResMgr.CKRes res) =>
            {
                m_texBefore.mainTexture = res.m_obj as Texture;
                loadingBefore = false;
            });
            bool loadingAfter = true;
            Singleton<CKResCache>.ins.LoadMaid512Whole(after.SpriteName, (CKResMgr.CKRes res) =>
            {
                m_texAfter.mainTexture = res.m_obj as Texture;
                loadingAfter = false;
            });

            // 进化后的语音
            if (voxFrame != null)
            {
                voxFrame.m_audioName = after.form != 0 ? after.CachedConf.voice + "_08" : string.Empty;
            }

            while (loadingBefore || loadingAfter)
            {
                yield return null;
            }

            m_lbName.text = after.CachedConf.FullName;
            m_maidAttrs.SetMaidChange(before, after);

            Singleton<MenuConnecting>.ins.Hide();

            bool playing = true;
            m_anim.Play(() => playing = false);
            while (playing)
            {
                yield return null;
            }

            // Armed only after playback, so earlier clicks are overwritten and cannot skip this
            // pair.
            m_waitingForClick = true;
            while (m_waitingForClick)
            {
                yield return null;
            }

            // Removing the shown pair only after the click makes the next iteration take the
            // following pair.
            m_maidsBefore.RemoveAt(0);
            m_maidsAfter.RemoveAt(0);
        }

        Unload();
    }

    void OnClicked(GameObject go)
    {
        m_waitingForClick = false;
    }
}
