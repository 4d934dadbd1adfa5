/*
 * Forwards pause and resume requests to the GameManager, handing thisObject along when resuming.
 */
using UnityEngine;

public class GameActions : MonoBehaviour
{
    public GameObject thisObject;
    public void PauseGamePlay()
    {
        GameManager.Instance.PausePlay();
    }
    public void ResumeGamePlay()
    {
        GameManager.Instance.ResumePlay(thisObject);
    }
}
