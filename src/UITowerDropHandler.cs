using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drop target on each merge slot, each fire slot and the trash. A dropped tower goes into an empty
/// slot, merges into an equal tower (same race and merge level), or swaps with a different one; on
/// the trash it is deleted. PositionManager disables the handler of locked or hidden slots.
/// </summary>
public class UITowerDropHandler : MonoBehaviour, IDropHandler
{
    public void OnDrop(PointerEventData eventData)
    {
        UITower tower = eventData.pointerDrag.GetComponent<UITower>();
        if (tower == null)
            return;

        if (gameObject == GameCanvasUIManager.Instance.trashGameObject)
        {
            TowerManager.Instance.DeleteTower(tower);
            return;
        }

        if (transform.childCount == 0)
        {
            Place(tower, transform);
            return;
        }

        UITower other = transform.GetChild(0).GetComponent<UITower>();
        if (other.towerRace == tower.towerRace && other.MergeLevel == tower.MergeLevel)
        {
            TowerManager.Instance.MergeTowers(tower, other);
        }
        else
        {
            Place(other, tower.GetComponent<UITowerDragHandler>().StartSlot);
            Place(tower, transform);
        }
    }

    /// <summary>
    /// Puts the tower on the slot; in a fire slot it starts firing, in a merge slot it stops.
    /// </summary>
    public static void Place(UITower tower, Transform slot)
    {
        tower.transform.SetParent(slot);
        tower.transform.localPosition = Vector3.zero;
        if (slot.parent == GameCanvasUIManager.Instance.fireArea)
        {
            tower.InitializedInFirePosition();
        }
        else
        {
            tower.doFire = false;
            tower.ScaleDown();
        }
    }
}
