/*
 * Shows story text two pages at a time. MenuStoryBook either takes the page strings directly or
 * looks them up as localized keys "book_N" and passes them to UIMenuStoryBook. The controller
 * fades the labels out, sets the next left and right pair and fades back in. OnOK either finishes
 * a running transition at once or advances, and past the last pair it fades to black and unloads.
 */
using UnityEngine;

public class MenuStoryBook : MenuBase<MenuStoryBook>
{
    public UIMenuStoryBook m_menuCtrl;

    public void Show(string[] pages)
    {
        Show(true);

        m_menuCtrl = Controller as UIMenuStoryBook;

        m_menuCtrl.Initialize(pages);
    }

    public void Show(int firstIndex, int lastIndex)
    {
        // Both bounds are inclusive: firstIndex 3 and lastIndex 6 give keys book_3 through book_6.
        int len = lastIndex - firstIndex + 1;
        string[] pages = new string[len];
        for (int i = 0; i < len; i++)
        {
            pages[i] = Localization.instance.Get("book_" + (i + firstIndex));
        }
        Show(true);

        m_menuCtrl = Controller as UIMenuStoryBook;

        m_menuCtrl.Initialize(pages);
    }
}

public class UIMenuStoryBook : MenuRootController
{
    public UILabel m_lbLeft;
    public UILabel m_lbRight;
    public UIAnimController m_animFadein;
    public UIAnimController m_animFadeout;

    private string[] m_pages;
    private int m_curIndex;
    /// <summary>
    /// m_isPlaying is true from the start of a page transition until its fade-in ends;
    /// m_ignoreInput latches true once closing begins.
    /// </summary>
    private bool m_isPlaying;
    private bool m_ignoreInput;

    public void Initialize(string[] pages)
    {
        m_pages = pages;
        m_curIndex = 0;
        m_isPlaying = false;
        m_ignoreInput = false;
        m_lbLeft.alpha = 0f;
        m_lbRight.alpha = 0f;
        Play(1f);
    }

    void SetLabelByIndex(int index)
    {
        // With an odd page count, the right label of the last pair is empty.
        m_lbLeft.text = index < m_pages.Length ? m_pages[index] : string.Empty;
        m_lbRight.text = (index + 1) < m_pages.Length ? m_pages[index + 1] : string.Empty;
    }

    void Play(float delay)
    {
        if (m_ignoreInput)
        {
            return;
        }
        // Once every pair has been shown, the next advance closes the book instead.
        if (m_curIndex >= m_pages.Length)
        {
            OnSkip();
            return;
        }
        // m_curIndex advances by two before the animation starts, so during a transition the pair
        // being shown begins at m_curIndex - 2, which QuickPlay relies on.
        int index = m_curIndex;
        m_curIndex += 2;
        m_isPlaying = true;
        m_animFadeout.Play(delegate
        {
            SetLabelByIndex(index);
            m_animFadein.Play(delegate
            {
                m_isPlaying = false;
            });
        }, delay);
    }

    void QuickPlay()
    {
        if (m_ignoreInput)
        {
            return;
        }
        if (m_isPlaying)
        {
            m_animFadeout.Stop();
            m_animFadein.Stop();
            // Stopping the animations also skips their callbacks, so the labels are set and made
            // fully visible here directly.
            SetLabelByIndex(m_curIndex - 2);
            m_lbLeft.alpha = 1f;
            m_lbRight.alpha = 1f;
            m_isPlaying = false;
        }
    }

    void OnSkip()
    {
        if (m_ignoreInput)
        {
            return;
        }
        m_ignoreInput = true;
        MenuBlackScreen.ins.FadeIn(Color.black, delegate
        {
            Unload();
            MenuBlackScreen.ins.FadeOut();
        });
    }

    void OnOK(GameObject go)
    {
        if (m_ignoreInput)
        {
            return;
        }
        if (m_isPlaying)
        {
            QuickPlay();
        }
        else
        {
            Play(0f);
        }
    }
}
