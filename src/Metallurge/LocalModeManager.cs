/*
 * Holds one integer constant for the total alchemy duration.
 */
using DataTable;
using UnityEngine;

public class LocalModeManager
{
    /// <summary>
    /// 炼金的总时间（不可随意更改，除非全部更改）
    /// </summary>
    public const int ALCHEMY_DURATION = 1800;
}
