// Stand-in for the namespaces of the Mobage (China) Unity SDK and its Unity UI framework.
// src/ names these namespaces only in `using` lines and uses no type from them; each one holds
// a marker type here so that the using directives resolve when the game is compiled against
// the stubs assembly. The SDK's callable types (MobagePlatform, MobageAuth, ...) are in the
// global namespace, where src/ calls them without a using.

namespace Mobage
{
    internal static class MobageNamespaceMarker
    {
    }
}

namespace Mobage.Unity
{
    internal static class MobageDotUnityNamespaceMarker
    {
    }
}

namespace MobageUnity
{
    internal static class MobageUnityNamespaceMarker
    {
    }
}

namespace MobageUnity.UIFramework
{
    internal static class UIFrameworkNamespaceMarker
    {
    }
}

namespace MobageNative
{
    internal static class MobageNativeNamespaceMarker
    {
    }
}
