/*
 * Holds one static flag shared by all instances: a drag on any instance sets it, and only
 * SetDragingTower clears it.
 */
using UnityEngine;

public class DragTower : MonoBehaviour
{
    private static bool m_bDragingTower = false;
    public static bool GetDragingTower()
    {
        return m_bDragingTower;
    }
    public static void SetDragingTower(bool bValue_)
    {
        m_bDragingTower = bValue_;
    }
    void OnDrag(Vector2 delta)
    {
        if (false == m_bDragingTower)
            m_bDragingTower = true;
    }
}
