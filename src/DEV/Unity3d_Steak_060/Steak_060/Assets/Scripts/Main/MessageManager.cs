/*
 * On each frame, delivers delayed telegrams that have come due, through the MessageDispatcher
 * singleton.
 */
using UnityEngine;

public class MessageManager : MonoBehaviour
{
    void Update()
    {
        MessageDispatcher.Instance().DispatchDelay();
    }
}
