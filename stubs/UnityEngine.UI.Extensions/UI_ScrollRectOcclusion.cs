// Stand-in for Unity UI Extensions' UI_ScrollRectOcclusion: in the asset it hides scroll items out of view; nothing is
// drawn here, so Init only marks it ready.
namespace UnityEngine.UI.Extensions
{
    public class UI_ScrollRectOcclusion : MonoBehaviour
    {
        public bool initialized { get; private set; }
        public void Init() { initialized = true; }
    }
}
