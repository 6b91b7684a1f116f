// Stand-in for the LitJson library: src/ names it only in `using LitJson;` lines
// (UICKDraggableList.cs, UICKListItem.cs) and calls nothing of it.
namespace LitJson
{
    /// <summary>
    /// This stub declares none of LitJson's types, such as JsonMapper or JsonData, so code that
    /// calls them will not compile against it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
