/*
 * Lays out a grid and then shifts the grid's transform so the cells sit centered on the parent
 * origin. Recentering runs through Recenter, through the static CenterGrid, or by setting
 * m_recenterNow, which Update consumes once. The grid is looked up lazily, first on this object
 * and then in its children.
 */
using UnityEngine;

/// <summary>
/// 把网格里的元素排好后，整体以父节点原点为中心摆放
/// </summary>
public class UICenterGrid : MonoBehaviour
{
    public bool m_recenterNow;

    private UIGrid m_grid;

    private UIGrid Grid
    {
        get
        {
            // A found grid is cached; a miss stays null and the lookup is retried on the next
            // read.
            if (m_grid == null)
            {
                m_grid = GetComponent<UIGrid>();
                if (m_grid == null)
                {
                    m_grid = GetComponentInChildren<UIGrid>();
                }
            }
            return m_grid;
        }
    }

    void Update()
    {
        if (m_recenterNow)
        {
            m_recenterNow = false;
            Recenter();
        }
    }

    public void Recenter()
    {
        if (Grid != null)
        {
            CenterGrid(Grid);
        }
    }

    public static void CenterGrid(UIGrid grid)
    {
        if (grid == null)
        {
            return;
        }

        // Clearing the pending flag and calling Reposition directly finishes the layout before the
        // offset is computed from it.
        grid.repositionNow = false;
        grid.Reposition();

        int count = 0;
        foreach (Transform child in grid.transform)
        {
            // Inactive children are counted too unless the grid hides inactive ones.
            if (!grid.hideInactive || child.gameObject.activeSelf)
            {
                ++count;
            }
        }
        if (count < 1)
        {
            return;
        }

        int perLine = grid.maxPerLine > 0 ? Mathf.Min(count, grid.maxPerLine) : count;
        int lines = (count + perLine - 1) / perLine;
        Transform trans = grid.transform;
        Vector3 pos = trans.localPosition;
        if (grid.arrangement == UIGrid.Arrangement.Horizontal)
        {
            pos.x = -(perLine - 1) * grid.cellWidth * 0.5f;
            if (lines > 1)
            {
                pos.y = (lines - 1) * grid.cellHeight * 0.5f;
            }
        }
        else
        {
            // In a vertical grid the roles swap: perLine runs along y and additional lines shift x
            // negative.
            pos.y = (perLine - 1) * grid.cellHeight * 0.5f;
            if (lines > 1)
            {
                pos.x = -(lines - 1) * grid.cellWidth * 0.5f;
            }
        }
        trans.localPosition = pos;
    }
}
