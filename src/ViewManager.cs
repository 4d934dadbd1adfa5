/*
 * Toggles each active grid layout group off and on so Unity recomputes its layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewManager : MonoBehaviour
{
    public void ResetGrid()
    {
        foreach (GridLayoutGroup item in FindObjectsOfType<GridLayoutGroup>())
        {
            item.enabled = false;
            item.enabled = true;
        }
    }
}
