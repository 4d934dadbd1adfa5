/*
 * Spawns floating text popups from prefabs loaded from Resources: Notify on the master canvas, and
 * PopupText or PopupShieldText on the game canvas at a given position. Init must run first, since
 * every spawn method instantiates one of the cached static prefabs. GetCurrentTimestamp gives Unix
 * seconds as an int.
 */
using UnityEngine;
using System;


public class UIHelper : MonoBehaviour
{
    public enum PopupMode
    {
        Normal, WithSlideUp, ZoomOutIn, MoveUp
    }

    private static PopupText notifyTextPrefab;
    private static PopupText popupTextPrefab;

    private static PopupShieldText popupShieldTextPrefab;

    public static void Init()
    {
        notifyTextPrefab = Resources.Load<PopupText>("Prefabs/UI/NotifyText");

        popupTextPrefab = Resources.Load<PopupText>("Prefabs/UI/PopupText");

        popupShieldTextPrefab = Resources.Load<PopupShieldText>("Prefabs/UI/PopupShieldText");
    }

    public static void Notify(string text, PopupMode mode = PopupMode.WithSlideUp)
    {
        var popup = Instantiate(notifyTextPrefab);
        popup.SetMode(mode);
        popup.SetText(text);
        popup.SetDelay(0.8f);
        popup.transform.SetParent(MasterCanvasUIManager.Instance.masterCanvas.transform, false);
    }

    /// <summary>
    /// Color.black stands in when no color is passed, since a Color struct cannot be a constant
    /// default parameter; position is set after parenting so the popup lands at that world position
    /// under the game canvas.
    /// </summary>
    public static void PopupText(string text, Vector3 position, Color? color = null, PopupMode mode = PopupMode.Normal)
    {
        var popup = Instantiate(popupTextPrefab);
        popup.SetMode(mode);
        popup.SetText(text);
        popup.SetColor(color ?? Color.black);
        popup.transform.SetParent(GameCanvasUIManager.Instance.gameCanvas.transform, false);
        popup.transform.position = position;
    }

    public static void PopupShieldText(string text, Vector3 position, Color? color = null, PopupMode mode = PopupMode.Normal)
    {
        var popup = Instantiate(popupShieldTextPrefab);
        popup.SetMode(mode);
        popup.SetText(text);
        popup.SetColor(color ?? Color.black);
        popup.transform.SetParent(GameCanvasUIManager.Instance.gameCanvas.transform, false);
        popup.transform.position = position;
    }

    public static int GetCurrentTimestamp()
    {
        return (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
    }
}
