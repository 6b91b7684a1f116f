/*
 * Shows the pressed object's "Highlight" child and hides the one shown by the previous press, only
 * while this component is enabled.
 */
using UnityEngine;

public class CheckHighlight : MonoBehaviour {

    /// <summary>
    /// Shared by every instance, so a press on any object hides the highlight left by the last
    /// press.
    /// </summary>
    private static GameObject m_lastHighlight;
    private GameObject m_currHighlight;

    void Start()
    {
        m_currHighlight = transform.FindChild("Highlight").gameObject;
    }

    void OnPress(bool bPress_)
    {
        if (!enabled)
        {
            return;
        }
        if (bPress_)
        {
            if (null != m_lastHighlight && m_lastHighlight != m_currHighlight)
            {
                m_lastHighlight.SetActive(false);
            }
            if (null != m_currHighlight)
            {
                m_currHighlight.SetActive(true);
                m_lastHighlight = m_currHighlight;
            }
        }
    }


}
