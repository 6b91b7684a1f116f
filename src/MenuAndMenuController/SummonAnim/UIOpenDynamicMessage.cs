/*
 * Forwards a message string to the dynamic-message menu singleton for display.
 */
using UnityEngine;

public class UIOpenDynamicMessage : MonoBehaviour
{
    void OpenDynamicMessage(string message)
    {
        Singleton<MenuDynamicMessage>.ins.Show(message);
    }
}
