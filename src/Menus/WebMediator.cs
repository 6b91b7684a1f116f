/*
 * Static state holder for an embedded web view: callers set a URL, margins and visibility, and
 * poll for messages one at a time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 内嵌网页视图的桥接(原生插件的接口)。这里没有原生网页视图：
/// 只保存地址、边距和显示状态；网页发来的消息在队列里，没有网页时队列一直为空。
/// </summary>
public static class WebMediator
{
    public class WebMediatorMessage
    {
        public string m_path = string.Empty;
        public Dictionary<string, object> m_args = new Dictionary<string, object>();
    }

    /// <summary>
    /// Set by Install; Show calls Install itself while this is still false.
    /// </summary>
    private static bool s_installed;
    private static bool s_visible;
    private static string s_url = string.Empty;
    private static int s_left;
    private static int s_top;
    private static int s_right;
    private static int s_bottom;
    private static readonly Queue<WebMediatorMessage> s_messages = new Queue<WebMediatorMessage>();

    public static void Install()
    {
        s_installed = true;
    }

    public static void LoadUrl(string url)
    {
        // Null becomes the empty string, so the stored URL is never null.
        s_url = url ?? string.Empty;
        Debug.Log("WebMediator.LoadUrl: " + s_url);
    }

    public static void SetMargin(int left, int top, int right, int bottom)
    {
        // Values are stored as given, with no range checks.
        s_left = left;
        s_top = top;
        s_right = right;
        s_bottom = bottom;
    }

    public static void Show()
    {
        if (!s_installed)
        {
            Install();
        }
        s_visible = true;
    }

    public static void Hide()
    {
        s_visible = false;
    }

    public static bool IsVisible()
    {
        return s_visible;
    }

    // 网页发来的下一条消息，没有时返回null
    public static WebMediatorMessage PollMessage()
    {
        // Checks Count first because Queue.Dequeue throws on an empty queue.
        return s_messages.Count > 0 ? s_messages.Dequeue() : null;
    }

    public static void DoTapjoy(string actionId)
    {
        // Only logs the action id.
        Debug.Log("WebMediator.DoTapjoy: " + actionId);
    }
}
