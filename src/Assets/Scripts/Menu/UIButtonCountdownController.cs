/*
 * Every frame, compares m_endDate with ServerTime.Now and, while time remains, shows the remaining
 * whole seconds and greys the optional external widgets; otherwise it hides the label and sets
 * them white.
 */
using System;
using UnityEngine;

public class UIButtonCountdownController : MonoBehaviour
{
    public Transform m_transLabel;
    public UILabel m_label;

    public DateTime m_endDate;

    public UIWidget m_externalWidget;
    public UIWidget m_externalWidget2;

    private void Update()
    {
        TimeSpan ts = m_endDate - ServerTime.Now;
        float period = (float)ts.TotalSeconds;
        if (period > 0f)
        {
            m_transLabel.gameObject.SetActive(true);
            // CeilToInt rounds up, so 2.3 seconds shows "3" and 0.2 shows "1"; at exactly zero the
            // else branch hides the label.
            m_label.text = Mathf.CeilToInt(period).ToString();

            if (m_externalWidget != null)
            {
                m_externalWidget.color = Color.gray;
            }
            if (m_externalWidget2 != null)
            {
                m_externalWidget2.color = Color.gray;
            }
        }
        else
        {
            m_transLabel.gameObject.SetActive(false);
            if (m_externalWidget != null)
            {
                m_externalWidget.color = Color.white;
            }
            if (m_externalWidget2 != null)
            {
                m_externalWidget2.color = Color.white;
            }
        }
    }
}
