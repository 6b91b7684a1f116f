/*
 * Animates gained experience filling the level bar over about m_duration seconds. Init seeds the
 * level and exp and fixes a fill rate. Update adds exp each frame, rolls over into the next level
 * each time the current threshold is reached, plays the level-up animation once per level, and
 * stops when the gain is used up. After each step UpdateDisplay redraws the label and slider.
 */
using UnityEngine;

/// <summary>
/// 经验条动画：经验慢慢涨满，每升一级刷新等级并播放升级特效
/// </summary>
public class UILevelExpAnimation : MonoBehaviour
{
    public UITexture[] m_texArray = new UITexture[0];
    public UILabel m_lbTexture;
    public UILabel m_lbLevel;
    public UILabel m_lbExp;
    public UISlider m_expSlider;
    public UIAnimController m_levelUpAnim;
    public float m_duration = 1.5f;

    private LevelExpAnimData m_data;
    private int m_level;
    private int m_levelIndex;
    private float m_curExp;
    private float m_leftExp;
    private float m_expPerSecond;
    private bool m_playing;

    public bool IsPlaying
    {
        get { return m_playing; }
    }

    public void Init(LevelExpAnimData data)
    {
        m_data = data;
        m_level = data.initLevel;
        m_levelIndex = 0;
        m_curExp = data.initExp;
        // A negative gain is clamped to 0; the animation then does not start, and only the initial
        // state is drawn.
        m_leftExp = Mathf.Max(0, data.gainedExp);
        // The rate spreads the whole gain over m_duration, with the rate floored at 1 per second
        // and the duration at 0.01. Example: 300 exp over 1.5 s gives 200 per second.
        m_expPerSecond = Mathf.Max(1f, m_leftExp / Mathf.Max(0.01f, m_duration));
        m_playing = m_leftExp > 0f;

        if (m_lbExp != null)
        {
            m_lbExp.text = "+" + Mathf.Max(0, data.gainedExp);
        }
        UpdateDisplay();
    }

    void Update()
    {
        if (!m_playing)
        {
            return;
        }

        // Min keeps the last step from overshooting the remaining gain.
        float add = Mathf.Min(m_leftExp, m_expPerSecond * Time.deltaTime);
        m_curExp += add;
        m_leftExp -= add;

        int[] levelExps = m_data.nextLevelExpArray;
        // The last threshold never rolls over, so exp past it piles up at the final level.
        // Example: thresholds {100, 200} starting at 0 with 250 gained end one level higher with
        // 150 exp, and the bar at 0.75.
        while (levelExps != null && m_levelIndex < levelExps.Length - 1 && m_curExp >= levelExps[m_levelIndex])
        {
            m_curExp -= levelExps[m_levelIndex];
            ++m_levelIndex;
            ++m_level;
            if (m_levelUpAnim != null)
            {
                m_levelUpAnim.Play(null);
            }
        }

        if (m_leftExp <= 0f)
        {
            m_playing = false;
        }
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        if (m_lbLevel != null)
        {
            m_lbLevel.text = "Lv " + m_level;
        }
        if (m_expSlider != null)
        {
            int[] levelExps = m_data.nextLevelExpArray;
            if (levelExps == null || levelExps.Length < 1)
            {
                // 满级
                m_expSlider.sliderValue = 1f;
            }
            else
            {
                // The index is clamped to the last entry. A threshold of zero or below shows a
                // full bar.
                int levelExp = levelExps[Mathf.Min(m_levelIndex, levelExps.Length - 1)];
                m_expSlider.sliderValue = levelExp > 0 ? m_curExp / levelExp : 1f;
            }
        }
    }
}
