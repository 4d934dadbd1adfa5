using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the player drag a tower off its slot. While dragged the tower hangs on the game canvas, is
/// scaled up and stops firing, and the trash is shown; a UITowerDropHandler places it on drop. A
/// drag that ends without a placement puts it back on the slot it came from.
/// </summary>
public class UITowerDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The tower being dragged, or null.
    /// </summary>
    public static GameObject DraggingTower;

    /// <summary>
    /// Set on preview towers (card properties popup), which cannot be dragged.
    /// </summary>
    [HideInInspector] public bool demo;

    /// <summary>
    /// The slot the tower was dragged from; a swapped tower goes there.
    /// </summary>
    public Transform StartSlot { get; private set; }

    private UITower uiTower;

    private void Awake()
    {
        uiTower = GetComponent<UITower>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (demo)
            return;
        DraggingTower = gameObject;
        StartSlot = transform.parent;
        transform.SetParent(GameCanvasUIManager.Instance.gameCanvas.transform);
        uiTower.doFire = false;
        uiTower.ScaleUp();
        GameManager.Instance.SetTrashActive(true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (demo)
            return;
        Vector3 position = Camera.main.ScreenToWorldPoint(eventData.position);
        transform.position = new Vector3(position.x, position.y, 0);
    }

    /// <summary>
    /// Runs after the drop target's OnDrop, so a tower still hanging on the canvas was not placed.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (demo)
            return;
        DraggingTower = null;
        if (transform.parent == GameCanvasUIManager.Instance.gameCanvas.transform)
        {
            UITowerDropHandler.Place(uiTower, StartSlot);
        }
        uiTower.ScaleDown();
        GameManager.Instance.SetTrashActive(false);
    }
}
