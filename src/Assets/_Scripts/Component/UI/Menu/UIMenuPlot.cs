/*
 * Declares a MenuRootController subclass with no members of its own.
 */
using UnityEngine;
using SimpleJson;



public class UIMenuPlot : MenuRootController
{
}
