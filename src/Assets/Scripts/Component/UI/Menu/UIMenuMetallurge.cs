/*
 * Declares a MenuRootController subclass with no members of its own.
 */
using MiniJSONHelper;
using SimpleJson;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIMenuMetallurge : MenuRootController
{
}
