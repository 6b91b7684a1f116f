/*
 * Finds a shortest 8-way path between two block IDs on a row-major tile grid by A* with a
 * binary-heap open list, writing each reached tile's cost into the shared TileBlock objects and
 * flagging path tiles with IsPath. FindPath first undoes the marks of the previous search through
 * ResetSearch, then pushes the start, repeatedly pops the cheapest entry, relaxes its neighbours
 * and finally walks m_parent back from the end. Touch records each tile whose cost leaves
 * UNREACHED, so a reset restores only those tiles instead of the whole grid. The search expects
 * every tile's DistanceSteps to hold UNREACHED before it starts. After Clean, every FindPath call
 * returns an empty list.
 */
using System;
using System.Collections.Generic;

/**
 * @brief 寻路: A* over the map's TileBlock grid (MapStruct.MapBlockObject, index Y * Width + X).
 * Every tile but a Block one can be walked; a step goes to one of the 8 neighbours, a diagonal step
 * only where both tiles beside it can be walked. The search keeps each tile's cost in
 * TileBlock.DistanceSteps and marks the tiles of the path found with TileBlock.IsPath.
 */
public class PathFinder
{
    /// <summary>
    /// Straight and diagonal step costs are 1 and roughly the square root of 2, both scaled by ten
    /// so that all costs stay integers.
    /// </summary>
    private const int STRAIGHT_COST = 10;
    private const int DIAGONAL_COST = 14;
    /// <summary>
    /// Marks a tile with no cost yet. A step is only taken while its cost stays below this value,
    /// so a path costing 10000 or more is not found.
    /// </summary>
    private const int UNREACHED = 10000;

    /// <summary>
    /// Each index d pairs s_dirX[d] with s_dirY[d]: the first four pairs are straight steps and the
    /// last four are diagonal.
    /// </summary>
    private static readonly int[] s_dirX = { 1, -1, 0, 0, 1, 1, -1, -1 };
    private static readonly int[] s_dirY = { 0, 0, 1, -1, 1, -1, 1, -1 };

    private int m_width;
    private int m_height;
    private TileBlock[] m_blocks;

    /// <summary>
    /// m_parent holds, for each reached tile, the tile it was reached from, with -1 for the start;
    /// m_closed marks tiles already expanded.
    /// </summary>
    private int[] m_parent;
    private bool[] m_closed;
    /// <summary>
    /// m_touched lists the tiles given a cost in this search; m_lastPath holds the path plus the
    /// start, whose IsPath flags the next reset clears.
    /// </summary>
    private List<int> m_touched = new List<int>();
    private List<int> m_lastPath = new List<int>();

    public PathFinder(int Width, int Height, TileBlock[] Blocks)
    {
        m_width = Width;
        m_height = Height;
        m_blocks = Blocks;
        // Valid IDs stop at this count. For example, Width 4 and Height 3 with only 10 blocks give
        // 10, so IDs 10 and 11 count as walls and out of range.
        int count = (Blocks != null) ? Math.Min(Blocks.Length, Width * Height) : 0;
        m_parent = new int[count];
        m_closed = new bool[count];
    }

    /**
     * @brief 可否通行
     */
    private bool IsWalkable(int X, int Y)
    {
        if (m_blocks == null || X < 0 || Y < 0 || X >= m_width || Y >= m_height)
        {
            return false;
        }
        int id = Y * m_width + X;
        // An ID past the arrays or a null tile is treated as a wall.
        if (id >= m_parent.Length || m_blocks[id] == null)
        {
            return false;
        }
        return m_blocks[id].Attrib != TileAttrib.Block;
    }

    /**
     * @brief 寻找路径
     * @return the block IDs to walk, from the one after StartID up to EndID; empty when there is no way
     * (or when the start is the end).
     */
    public List<int> FindPath(int StartID, int EndID)
    {
        List<int> path = new List<int>();
        // The reset runs before validation, so the previous path's marks clear even when this call
        // returns early.
        ResetSearch();
        if (m_blocks == null || StartID < 0 || EndID < 0 || StartID >= m_parent.Length || EndID >= m_parent.Length)
        {
            return path;
        }
        int endX = EndID % m_width;
        int endY = EndID / m_width;
        // The end tile must be walkable, but the start tile is not checked.
        if (StartID == EndID || !IsWalkable(endX, endY))
        {
            return path;
        }

        // open list: a binary heap ordered by cost + estimate
        List<int> open = new List<int>();
        // openScore[i] is the cost-plus-estimate of open[i]; HeapPush, HeapPop and Swap keep the
        // two lists in step.
        List<int> openScore = new List<int>();
        Touch(StartID, 0, -1);
        HeapPush(open, openScore, StartID, Estimate(StartID, endX, endY));

        bool found = false;
        while (open.Count > 0)
        {
            int current = HeapPop(open, openScore);
            // A tile is pushed again whenever a cheaper cost is found, so older entries stay in
            // the heap and are skipped here once the tile is closed.
            if (m_closed[current])
            {
                continue;
            }
            m_closed[current] = true;
            if (current == EndID)
            {
                found = true;
                break;
            }
            int cx = current % m_width;
            int cy = current / m_width;
            int cost = m_blocks[current].DistanceSteps;
            for (int d = 0; d < s_dirX.Length; d++)
            {
                int nx = cx + s_dirX[d];
                int ny = cy + s_dirY[d];
                if (!IsWalkable(nx, ny))
                {
                    continue;
                }
                bool diagonal = s_dirX[d] != 0 && s_dirY[d] != 0;
                // A diagonal step may not cut a corner. For example, going from (2,2) to (3,3)
                // needs both (3,2) and (2,3) to be walkable.
                if (diagonal && (!IsWalkable(cx + s_dirX[d], cy) || !IsWalkable(cx, cy + s_dirY[d])))
                {
                    continue;
                }
                int next = ny * m_width + nx;
                if (m_closed[next])
                {
                    continue;
                }
                int nextCost = cost + (diagonal ? DIAGONAL_COST : STRAIGHT_COST);
                // A neighbour is updated only on a strict improvement: a tile at cost 24 reached
                // again at 24 keeps its first parent.
                if (nextCost < m_blocks[next].DistanceSteps)
                {
                    Touch(next, nextCost, current);
                    HeapPush(open, openScore, next, nextCost + Estimate(next, endX, endY));
                }
            }
        }

        if (!found)
        {
            return path;
        }
        // Walks parents back from the end; the id >= 0 check stops at the start's -1 parent. The
        // start itself is left out of the returned path.
        for (int id = EndID; id != StartID && id >= 0; id = m_parent[id])
        {
            path.Add(id);
            m_blocks[id].IsPath = true;
        }
        m_blocks[StartID].IsPath = true;
        path.Reverse();
        // The start is stored too because its IsPath flag was set above and must be cleared later.
        m_lastPath.AddRange(path);
        m_lastPath.Add(StartID);
        return path;
    }

    /**
     * @brief 清除寻路数据
     */
    public void Clean()
    {
        ResetSearch();
        m_blocks = null;
        // Zero-length arrays make every ID fail the range check in FindPath.
        m_parent = new int[0];
        m_closed = new bool[0];
        m_width = 0;
        m_height = 0;
    }

    private void Touch(int ID, int Cost, int Parent)
    {
        // A tile is listed only the first time it gets a cost, so m_touched holds no duplicates
        // within one search.
        if (m_blocks[ID].DistanceSteps == UNREACHED && !m_closed[ID])
        {
            m_touched.Add(ID);
        }
        m_blocks[ID].DistanceSteps = Cost;
        m_parent[ID] = Parent;
    }

    private void ResetSearch()
    {
        // MapStruct.CreateSceneBlock lets go of the old tiles before it cleans the finder: those are left alone
        if (m_blocks != null)
        {
            for (int i = 0; i < m_touched.Count; i++)
            {
                if (m_blocks[m_touched[i]] != null)
                {
                    m_blocks[m_touched[i]].DistanceSteps = UNREACHED;
                }
                m_closed[m_touched[i]] = false;
            }
            for (int i = 0; i < m_lastPath.Count; i++)
            {
                if (m_blocks[m_lastPath[i]] != null)
                {
                    m_blocks[m_lastPath[i]].IsPath = false;
                }
            }
        }
        m_touched.Clear();
        m_lastPath.Clear();
    }

    private int Estimate(int ID, int EndX, int EndY)
    {
        int dx = Math.Abs(ID % m_width - EndX);
        int dy = Math.Abs(ID / m_width - EndY);
        // Octile distance: for dx 3 and dy 1, 10*3 + 4*1 = 34, the cost of two straight steps and
        // one diagonal. It never exceeds the true cost, so the path stays shortest.
        return STRAIGHT_COST * Math.Max(dx, dy) + (DIAGONAL_COST - STRAIGHT_COST) * Math.Min(dx, dy);
    }

    /// <summary>
    /// Sift-up in a min-heap on Score, where the parent of i is (i - 1) / 2.
    /// </summary>
    private static void HeapPush(List<int> Heap, List<int> Score, int ID, int Value)
    {
        Heap.Add(ID);
        Score.Add(Value);
        int i = Heap.Count - 1;
        while (i > 0)
        {
            int up = (i - 1) / 2;
            if (Score[up] <= Score[i])
            {
                break;
            }
            Swap(Heap, Score, i, up);
            i = up;
        }
    }

    /// <summary>
    /// The caller must ensure the heap is not empty. The last entry moves to the root and sifts
    /// down; with one entry, last is 0, so the root is removed and the loop ends at once.
    /// </summary>
    private static int HeapPop(List<int> Heap, List<int> Score)
    {
        int top = Heap[0];
        int last = Heap.Count - 1;
        Heap[0] = Heap[last];
        Score[0] = Score[last];
        Heap.RemoveAt(last);
        Score.RemoveAt(last);
        int i = 0;
        while (true)
        {
            int left = i * 2 + 1;
            int right = left + 1;
            int least = i;
            if (left < Heap.Count && Score[left] < Score[least])
            {
                least = left;
            }
            if (right < Heap.Count && Score[right] < Score[least])
            {
                least = right;
            }
            if (least == i)
            {
                break;
            }
            Swap(Heap, Score, i, least);
            i = least;
        }
        return top;
    }

    private static void Swap(List<int> Heap, List<int> Score, int A, int B)
    {
        int id = Heap[A];
        Heap[A] = Heap[B];
        Heap[B] = id;
        int value = Score[A];
        Score[A] = Score[B];
        Score[B] = value;
    }
}
