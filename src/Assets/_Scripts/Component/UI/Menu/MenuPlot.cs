/*
 * Declares a MenuBase menu type with no members of its own.
 */
using UnityEngine;

using SimpleJson;

public class MenuPlot : MenuBase<MenuPlot>
{  
}
