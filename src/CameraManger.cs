using UnityEngine;

public class CameraManger : MonoBehaviour
{
    private int theScreenWidth;
    private int theScreenHeight;
    private int theScreenRatio;
    private float theXMax;
    private float theXMin;
    // Start is called before the first frame update
    void Start()
    {
        // Forces a fixed 1080x1920 portrait resolution in fullscreen, whatever the device's native
        // size.
        Screen.SetResolution(1080, 1920, true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
