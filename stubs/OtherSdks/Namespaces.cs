// Stand-ins for outside libraries that src/ names only in `using` lines and calls nothing of: PureMVC,
// the Fabric audio middleware, CircleLib and TellaTec. Each namespace holds one internal marker so that
// the using lines resolve across assemblies.
namespace PureMVC.Interfaces { internal static class NamespaceMarker { } }
namespace PureMVC.Patterns { internal static class NamespaceMarker { } }
namespace PureMVC.Core { internal static class NamespaceMarker { } }
namespace Fabric { internal static class NamespaceMarker { } }
namespace CircleLib.Base { internal static class NamespaceMarker { } }
namespace CircleLib.Pooling { internal static class NamespaceMarker { } }
namespace TellaTec { internal static class NamespaceMarker { } }
namespace TellaTec.Net { internal static class NamespaceMarker { } }
