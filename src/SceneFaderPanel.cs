/*
 * Hides the GameObject this component sits on when SetDeactive is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class SceneFaderPanel : MonoBehaviour
{
    public void SetDeactive()
    {
        this.gameObject.SetActive(false);
    }
}
