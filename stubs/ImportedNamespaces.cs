// Plain stand-in for DOTween (DG.Tweening), Pool Manager (PathologicalGames) and the Unity engine's
// UnityEngine.Serialization, so the game's scripts can run without them: the scripts import these namespaces
// but use nothing in them. A namespace exists for another assembly only through a type in it, hence the
// empty marker types.
namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}

namespace PathologicalGames
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespaceMarker
    {
    }
}
