// Stand-in: engine namespaces that the game only imports and never uses anything from. A namespace exists in a
// compiled library only when it holds a type, hence one internal placeholder in each.
namespace UnityEngine.EventSystems { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Rendering.PostProcessing { internal static class NamespacePlaceholder { } }
