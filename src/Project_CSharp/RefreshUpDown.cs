/*
 * Watches a draggable NGUI grid and, when a drag ends with the content pulled past the panel's
 * clip limits, runs a refresh-up or refresh-down action. Start caches the panel, drag scale, grid
 * cell height and starting local position, then hooks CheckRefresh to the drag-finished event. The
 * actions come from CheckRefreshUpDown and may be null, in which case nothing runs.
 */
using UnityEngine;
using System;

public class RefreshUpDown : MonoBehaviour
{
    private UIPanel m_panel;
    private UIDraggablePanel m_dragePanel;

    private Vector3 scale = Vector3.one;

    private Action m_refreshUp;
    private Action m_refreshDown;
    private float m_cellHeight;

    private float m_lastRefresh;
    private Vector3 m_srcLocalPos = Vector3.zero;
    void Start()
    {
        if (null == m_dragePanel)
        {
            m_dragePanel = gameObject.GetComponent<UIDraggablePanel>();
        }
        if (null == m_panel && m_dragePanel != null)
        {
            m_panel = m_dragePanel.panel;
        }
        if (null != m_dragePanel)
        {
            scale = m_dragePanel.scale;
        }
        m_cellHeight = gameObject.GetComponent<UIGrid>().cellHeight;
        m_srcLocalPos = transform.localPosition;
        m_lastRefresh = Time.time;
        m_dragePanel.onDragFinished = CheckRefresh;
    }

    private Bounds m_bounds;
    public Bounds bounds
    {
        get
        {
            m_bounds = NGUIMath.CalculateRelativeWidgetBounds(transform,transform);
            return m_bounds;
        }
    }

    /// <summary>
    /// True when the content lies outside the panel limits on a vertically draggable panel and has
    /// moved below its start position.
    /// </summary>
    private bool RefreshUp()
    {
        Vector3 offset = m_panel.CalculateConstrainOffset((Vector2)bounds.min, (Vector2)bounds.max);
        if (scale.x == 0) offset.x = 0;
        if (scale.y == 0) offset.y = 0;
        if (scale.z == 0) offset.z = 0;
        if (offset.magnitude > 0.001f && scale.y>0)
        {
            if (transform.localPosition.y < m_srcLocalPos.y)
            {
                return true;
            }
        }
        return false;
    }

    private bool RefreshDown()
    {
        Vector3 offset = m_panel.CalculateConstrainOffset((Vector2)bounds.min, (Vector2)bounds.max);
        if (scale.x == 0) offset.x = 0;
        if (scale.y == 0) offset.y = 0;
        if (scale.z == 0) offset.z = 0;
        if (offset.magnitude > 0.001f && scale.y > 0)
        {
            // Down needs a move of more than one cell height above the start: with a start y of 0
            // and a cell height of 100, y must exceed 100.
            if (transform.localPosition.y > m_srcLocalPos.y + m_cellHeight)
            {
                return true;
            }
        }
        return false;
    }

    private void CheckRefresh()
    {
        // Ignores drags finishing within one second of the last one and restarts that window, so
        // quick repeated drags keep being ignored.
        if (Time.time - m_lastRefresh < 1f)
        {
            m_lastRefresh = Time.time;
            return;
        }
        if (RefreshUp() && null != m_refreshUp)
        {
            m_refreshUp();
            m_lastRefresh = Time.time;
        }
        else if (RefreshDown() && null != m_refreshDown)
        {
            m_refreshDown();
            m_lastRefresh = Time.time;
        }
    }


    public void CheckRefreshUpDown(Action refreshUp_ = null, Action refreshDown_ = null)
    {
        m_refreshUp = refreshUp_;
        m_refreshDown = refreshDown_;
    }

}
