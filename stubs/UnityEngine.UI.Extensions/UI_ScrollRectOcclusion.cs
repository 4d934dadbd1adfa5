// Stand-in for Unity UI Extensions' UI_ScrollRectOcclusion: in the asset it hides scroll items out of view; nothing is
// drawn here, so Init does nothing.
namespace UnityEngine.UI.Extensions
{
    public class UI_ScrollRectOcclusion : MonoBehaviour
    {
        public void Init() { }
    }
}
