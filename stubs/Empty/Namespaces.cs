// Empty namespaces, so that the game's `using` directives for SDKs and engine packages it does not
// otherwise touch (EasyMobile, mobile notifications, 2D sprites, render pipeline, serialization
// attributes) compile. No types from them are used; a namespace only exists in the compiled
// assembly when it holds a type, so each holds one internal marker.

namespace EasyMobile
{
    internal static class NamespaceMarker
    {
    }
}

namespace Unity.Notifications.Android
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.U2D
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Rendering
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
