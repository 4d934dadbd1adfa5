using UnityEngine;
using UnityEngine.UI;

public class ButtonDelayShow : MonoBehaviour
{
    public Button button;
    public float delay;

    // Start is called before the first frame update
    void Start()
    {
        // The method is looked up by name, so renaming ShowButton silently stops the button from
        // ever appearing.
        Invoke("ShowButton", delay);
    }

    private void ShowButton()
    {
        button?.gameObject.SetActive(true);
    }
}
