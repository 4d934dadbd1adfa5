// Stand-in for CafeIntent (Cafe Bazaar store intents): opens the app's page in the Bazaar store by
// writing its address through Application.OpenURL.
using UnityEngine;

public class CafeIntent : MonoBehaviour
{
    // Opens the app's page in Bazaar.
    public void OpenAPP(string packageName)
    {
        Application.OpenURL("bazaar://details?id=" + packageName);
    }

    // Opens the app's page in Bazaar for the player to rate and comment.
    public void Like(string packageName)
    {
        Debug.Log("[CafeIntent] Rate " + packageName);
        Application.OpenURL("bazaar://details?id=" + packageName);
    }
}
