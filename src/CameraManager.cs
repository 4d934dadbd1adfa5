/*
 * Enlarges the main orthographic camera once in Awake when the screen is taller than the base
 * aspect.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public int baseWidth;
    public int baseHeight;

    private float originalCameraSize;
    private float baseRatio;

    void Awake()
    {
        originalCameraSize = Camera.main.orthographicSize;
        baseRatio = (float)baseHeight / (float)baseWidth;
        var screenRatio = (float)Screen.height / (float)Screen.width;
        if (screenRatio >= baseRatio)
        {
            var orthographicSize = (screenRatio * originalCameraSize) / baseRatio;
            // The full fit is size times screen ratio over base ratio, minus 20% of the growth:
            // size 5 with ratios 2.222 and 1.778 gives 6.25, then 6.0.
            Camera.main.orthographicSize = orthographicSize - ((orthographicSize - originalCameraSize) * 0.20f);
        }

    }
    private void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
