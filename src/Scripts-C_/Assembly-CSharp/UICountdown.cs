/*
 * Counts down to an end time on a label every frame. Once the end passes, it fires an optional
 * SendMessage and an optional callback a single time, then disables itself until Set is called
 * again.
 */
using UnityEngine;
using System;

public class UICountdown : MonoBehaviour
{
  public UILabel label;
  public GameObject eventReceiver;
  public string functionName;
  public Action callBack;

  private DateTime m_endTime;
  private bool m_validCountDown;

  private UILabel Label
  {
    get
    {
      // 如果 label 没有被指定，则又会被 GetComponent<UILabel>(); 赋值
      return label ?? (label = GetComponent<UILabel>());
    }
  }

  public DateTime EndTime
  {
    get { return m_endTime; }
    set { Set(value); }
  }

  public void Set(DateTime endTime)
  {
    m_endTime = endTime;
    enabled = true;
  }

  private void Update()
  {
    var timeToGo = m_endTime - ServerTime.Now;
    if (Label != null)
    {
      Label.text = timeToGo.LocalizedFormatStringDay();
    }

    // The callbacks fire only if an earlier frame saw time left, so an end time that has already
    // passed when counting starts just disables the component without firing.
    if (timeToGo.TotalSeconds < 0)
    {
      if (m_validCountDown)
      {
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
        {
          eventReceiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
        }
        if (callBack != null)
        {
          callBack();
        }
      }
      m_validCountDown = false;
      enabled = false;
    }
    else
    {
      m_validCountDown = true;
    }
  }

  /// <summary>
  /// Reuses an existing countdown on the object, so repeated calls never stack components.
  /// </summary>
  public static UICountdown AttachTo(GameObject go)
  {
    if (go == null)
    {
      throw new ArgumentNullException("go");
    }
    var countdown = go.GetComponent<UICountdown>();
    if (countdown == null)
    {
      countdown = go.AddComponent<UICountdown>();
    }
    return countdown;
  }
}
