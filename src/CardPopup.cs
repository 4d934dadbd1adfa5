/*
 * When a card popup closes during chest opening, moves its card into the chest result grid, drops
 * the popup from the queue, and opens the chest result once the queue is empty.
 */
using UnityEngine;
using Doozy.Engine;
using Doozy.Engine.UI;
using UnityEngine.EventSystems;

public class CardPopup : MonoBehaviour
{
    void Start()
    {

    }

    public void OnCardPopupHide()
    {
        if (ChestManager.Instance.shouldCheckOnHidePopup)
        {
            GameObject card = transform.FindDeepChild("Container").GetChild(0).gameObject;
            card.GetComponent<Card>().chestOpenCardUI = false;
            card.GetComponent<Card>().chestResultCardUI = true;

            card.transform.SetParent(MasterCanvasUIManager.Instance.chestResultGrid, false);

            // Removed before the emptiness check, so closing the last card popup triggers the
            // result.
            UIPopupManager.RemoveFromQueue(GetComponent<UIPopup>(), true);

            if (UIPopupManager.QueueIsEmpty)
            {
                GameEventMessage.SendEvent("OpenChestResult");
            }
        }
    }
}
