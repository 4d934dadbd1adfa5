// Stand-in for Doozy's Touchy (a gesture component the game only holds a field of) and for the Doozy namespaces
// the game names in `using` directives but takes nothing from (Nody, scene management). A namespace only exists
// with a type in it, so those hold an empty internal marker.
namespace Doozy.Engine.Touchy
{
    /// <summary>Gesture listener: the game keeps a reference to it and calls nothing on it.</summary>
    public class GestureListener : UnityEngine.MonoBehaviour
    {
    }
}

namespace Doozy.Engine.Nody
{
    internal static class NamespaceMarker
    {
    }
}

namespace Doozy.Engine.SceneManagement
{
    internal static class NamespaceMarker
    {
    }
}
