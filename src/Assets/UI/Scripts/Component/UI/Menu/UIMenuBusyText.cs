/*
 * Scrolls broadcast messages across a clipped panel, one at a time. Initialize restarts from the
 * first message and starts two timers. One loop asks MenuBusyText to refresh every 300 seconds. A
 * once-per-second check fades the panel out while the listed battle, preparation, card or plot
 * menus or the tutorial are active. Each message tweens from x = 480 to x = -(480 + text width)
 * repeat times, then the next message starts after its interval in seconds.
 */
using Extension;
using System.Collections;

using UnityEngine;

public class UIMenuBusyText : MenuRootController
{
    public UILabel m_lab;
    public UISprite m_spBG;

    // 播放间隔
    const int m_timePerChar = 200;                      // 每个字符移动时间 ms 单位

    //刷新时间
    const int m_refreshInterval = 300;

    TweenPosition m_tweenPos;
    Vector2 m_clipSize;

    private RequestGetBroadcastResp[] m_busyTexts;
    private int m_currentBusyTextIndex;
    private RequestGetBroadcastResp m_currentBusyText;


    int m_currentTime;

    float m_beginX;
    float m_endX;

    private float m_duration;
    private UIPanel m_panel;

    void Awake()
    {
        m_clipSize = new Vector2(960f, 20f);
        m_currentBusyTextIndex = -1;

        m_panel = transform.GetChild(0).GetComponent<UIPanel>();
    }

    public void Initialize(RequestGetBroadcastResp[] busy_texts)
    {
        m_beginX = m_clipSize.x / 2;
        m_busyTexts = busy_texts;
        m_currentBusyTextIndex = 0;
        // The list must hold at least one message; the only caller, MenuBusyText, passes it only
        // when it is non-empty.
        m_currentBusyText = m_busyTexts[m_currentBusyTextIndex];
        // Stopping coroutines also ends the previous refresh loop and any pending delayed start,
        // so a repeated Initialize does not run them twice.
        StopAllCoroutines();
        CancelInvoke("CheckShowOrHide");
        // 循环播放
        StartCoroutine(LoopRefreshAccordingFixedInterval());

        StartBusyText();

        InvokeRepeating("CheckShowOrHide", 1f, 1f);
    }

    void CheckShowOrHide()
    {
        if (Singleton<MenuBattle>.ins.IsShown 
            || Singleton<MenuBattlePrepare>.ins.IsShown 
            || Singleton<MenuBattlePrepareLadder>.ins.IsShown
            || Singleton<MenuMaidCard>.ins.IsShown 
            || Singleton<MenuPlot>.ins.IsShown
            || Singleton<TutorialManager>.ins.IsInTutorial)
        {
            // A fade starts only from a fully shown or fully hidden panel, so a fade already under
            // way is not restarted each second.
            if (m_panel.alpha == 1) 
            TweenAlpha.Begin(m_panel.cachedGameObject, 0.3f, 0f);
            return;
        }
        if (m_panel.alpha == 0) 
        TweenAlpha.Begin(m_panel.cachedGameObject, 0.3f, 1f);
    }

    void StartBusyText()
    {
        if (!m_spBG.enabled)
        {
            m_spBG.enabled = true;
        }
        m_lab.text = m_currentBusyText.Content;
        Vector2 size = m_lab.ActualSize();
        m_endX = -(m_clipSize.x / 2 + size.x);

        // The duration is in whole seconds because each step is integer division: a label 240 wide
        // at scale 1 gives 200 * (240 + 960) / 1 / 1000 = 240.
        m_duration = (int)(m_timePerChar * (size.x + m_clipSize.x))
             / (int)(m_lab.transform.localScale.x) / 1000;

        m_currentTime = 1;
        DoBusyTextOnce();
    }
    
    IEnumerator DelayStartBusyText(int delay_time)
    {
        yield return new WaitForSeconds(delay_time);
        StartBusyText();
    }

    void DoBusyTextOnce()
    {
        GameObject go = m_lab.gameObject;
        Transform trans = go.transform;
        Vector3 pos = trans.localPosition;
        pos.x = m_beginX;
        trans.localPosition = pos;
        Vector3 target = pos;
        target.x = m_endX;

		m_tweenPos = TweenPosition.Begin(m_lab.gameObject, m_duration, target);

        if (m_tweenPos.onFinished == null)
        {
            m_tweenPos.onFinished = OnTweenPosComplete;
        }
    }

    void OnTweenPosComplete(UITweener tweener)
    {
        // m_currentTime counts the finished passes of the current message. With repeat = 3 the
        // text runs three times; then the background is hidden and the next message waits interval
        // seconds before starting. After the last message, nothing more is scheduled.
        if (m_currentTime < 1)
        {
            return;
        }
        if (m_currentTime > 0 && m_currentTime == m_currentBusyText.repeat)
        {
            // 去掉黑色底图
            m_spBG.enabled = false;
            // 已经最后一个了
            if (m_currentBusyTextIndex < 0 || m_currentBusyTextIndex == m_busyTexts.Length - 1)
            {
                return;
            }
            ++m_currentBusyTextIndex;
            m_currentBusyText = m_busyTexts[m_currentBusyTextIndex];
            StartCoroutine(DelayStartBusyText(m_currentBusyText.interval));
        }
        else
        {
            ++m_currentTime;
            DoBusyTextOnce();
        }
    }

    IEnumerator LoopRefreshAccordingFixedInterval()
    {
        while (true)
        {
            yield return new WaitForSeconds(m_refreshInterval);
            Singleton<MenuBusyText>.ins.Refresh();
        }
    }
}
