// Stand-in for the MiniJSON library (and its MiniJSONHelper companion): src/ names them only in
// `using` lines (BGBC_*.cs, UIMenuMetallurge.cs) and calls nothing of them.
namespace MiniJSON
{
    /// <summary>
    /// This stub declares none of MiniJSON's types, such as its Json class with Serialize and
    /// Deserialize, so code that calls them will not compile against it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace MiniJSONHelper
{
    internal static class NamespaceMarker
    {
    }
}
