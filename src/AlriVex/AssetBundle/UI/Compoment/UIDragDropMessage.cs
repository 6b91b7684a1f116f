/*
 * Passes this object's NGUI press, drag and drop events on to named methods of another GameObject
 * using SendMessage. A relay is skipped when target or its method name is unset, and
 * DontRequireReceiver ignores a missing method. Only the press relay passes its argument; the drag
 * delta is not sent.
 */
using UnityEngine;

public class UIDragDropMessage : MonoBehaviour
{
    public GameObject target;
    public string pressFuncName;
    public string dragFuncName;
    public string dropFuncName;

    void OnPress(bool isPressed)
    {
        if(target != null && !string.IsNullOrEmpty(pressFuncName))
        {
            target.SendMessage(pressFuncName, isPressed, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if(target != null && !string.IsNullOrEmpty(dragFuncName))
        {
            target.SendMessage(dragFuncName, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrop()
    {
        if(target != null && !string.IsNullOrEmpty(dropFuncName))
        {
            target.SendMessage(dropFuncName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
