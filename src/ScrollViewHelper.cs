/*
 * Toggles a ScrollRect and sets its vertical scroll position; re-enabling always jumps back to the
 * top, since a normalized value of 1 is the top edge.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewHelper : MonoBehaviour
{

    public ScrollRect scrollRect;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void DisableScrollRect()
    {
        scrollRect.enabled = false;
    }

    public void EnableScrollRect()
    {
        scrollRect.enabled = true;
        scrollRect.verticalNormalizedPosition = 1f;

    }

    public void ScrollTo(float position)
    {
        scrollRect.verticalNormalizedPosition = position;
    }
}
