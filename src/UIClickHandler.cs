/*
 * Shows the game's trash target while a pointer is held on this UI element, and hides it on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIClickHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public void OnPointerDown(PointerEventData eventData)
    {
        GameManager.Instance.SetTrashActive(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GameManager.Instance.SetTrashActive(false);
    }
}
