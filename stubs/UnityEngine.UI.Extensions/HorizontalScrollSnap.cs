// Stand-in for Unity UI Extensions' HorizontalScrollSnap (UnityEngine.UI.Extensions): a row of pages, one in view.
// The pages are the children of Content (or of this object when Content is not set). On its first Update it goes to
// StartingScreen; every page change (that one included) raises PageChanged with the page index. Moves are instant.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int StartingScreen;
        public Transform Content;
        /// <summary>The page index after each change (the scene wires its handler here, e.g. MapManager.OnPageChanged).</summary>
        public UnityEvent<int> PageChanged = new UnityEvent<int>();

        private int currentPage = -1;

        public int ScreenCount
        {
            get { return (Content != null ? Content : transform).childCount; }
        }

        public void GoToScreen(int screenIndex)
        {
            int last = ScreenCount - 1;
            if (last >= 0)
            {
                screenIndex = Mathf.Clamp(screenIndex, 0, last);
            }
            if (screenIndex == currentPage)
            {
                return;
            }
            currentPage = screenIndex;
            PageChanged.Invoke(screenIndex);
        }

        private void Update()
        {
            // Waits for the first Update so that a Start elsewhere can set StartingScreen first.
            if (currentPage < 0)
            {
                GoToScreen(StartingScreen);
            }
        }
    }
}
