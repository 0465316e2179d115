// Stand-in for third-party plug-ins whose namespaces the game imports but never uses. A namespace reaches another
// assembly only through a type in it, hence one empty internal class each.
namespace Rewired { internal static class NamespaceMarker { } }
namespace RewiredConsts { internal static class NamespaceMarker { } }
namespace MinoVio.Core { internal static class NamespaceMarker { } }
namespace Pathfinding { internal static class NamespaceMarker { } }
namespace EZCameraShake { internal static class NamespaceMarker { } }
namespace DarkTonic { internal static class NamespaceMarker { } }
namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace Cinemachine.PostFX { internal static class NamespaceMarker { } }
namespace PixelCrushers.DialogueSystem.Wrappers { internal static class NamespaceMarker { } }
