/*
 * Builds the area-selection screen from saved progress. Start reads the current area number
 * (counted from 1), opens the scroll snap on that page, greys out and locks every later area, and
 * fills the progress bar and text for the current area. OnPageChanged runs as the player scrolls:
 * it shows the start button only on the current area's page and switches progress between full,
 * empty and partial. LoadCurrentArea fades into the scene named after the current area.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;

public class MapManager : MonoBehaviour
{
    public Button startButton;
    public UnityEngine.UI.Extensions.HorizontalScrollSnap hScroll;
    public Image[] areasImageList;
    public GameObject lockImage;
    public RTLTextMeshPro progressText;
    public Image progressContainer;
    public Image progressImage;

    private int currentArea;

    // Start is called before the first frame update
    void Start()
    {
        currentArea = PlayerPrefsManager.Instance.CurrentArea;


        // Pages count from 0 and areas from 1, so area 3 opens page 2.
        hScroll.StartingScreen = (currentArea - 1);
        // The loop index is a zero-based image index, so it begins at the area after the current
        // one. With currentArea 3, images 3 and up get locked and pages 0 to 2 stay open.
        for (int areaIndex = currentArea; areaIndex < areasImageList.Length; areaIndex++)
        {
            areasImageList[areaIndex].color = new Color(0.75f, 0.75f, 0.75f, 0.65f);
            // Passing false keeps the lock's local layout under the image it is parented to.
            Instantiate(lockImage, areasImageList[areaIndex].transform.transform, false);
        }

        // The float casts stop integer division from rounding to 0. With level 4 of 10 levels, the
        // fill is 0.4 and the text reads "4/10".
        progressImage.fillAmount = (float)PlayerPrefsManager.Instance.CurrentLevelInArea /
            (float)PlayerPrefsManager.Instance.numberOfLevelsInArea[currentArea];
        progressText.text = PlayerPrefsManager.Instance.CurrentLevelInArea.ToString() + "/"
            + PlayerPrefsManager.Instance.numberOfLevelsInArea[currentArea].ToString();
    }


    public void OnPageChanged(int index)
    {
        if ((index + 1) == currentArea)
        {
            startButton.gameObject.SetActive(true);
        }
        else
        {
            startButton.gameObject.SetActive(false);
        }

        // Areas before the current one count as finished, so both numbers show the area's level
        // total.
        if ((index + 1) < currentArea)
        {
            progressImage.fillAmount = 1.0f;
            progressText.text = PlayerPrefsManager.Instance.numberOfLevelsInArea[(index + 1)].ToString() + "/"
            + PlayerPrefsManager.Instance.numberOfLevelsInArea[(index + 1)].ToString();
        }
        else if((index + 1) > currentArea)
        {
            progressImage.fillAmount = 0;
            progressText.text = "0/"
            + PlayerPrefsManager.Instance.numberOfLevelsInArea[(index + 1)].ToString();
        }
        else
        {
            // This matches the progress Start shows, so returning to the current page restores it.
            progressImage.fillAmount = (float)PlayerPrefsManager.Instance.CurrentLevelInArea /
            (float)PlayerPrefsManager.Instance.numberOfLevelsInArea[PlayerPrefsManager.Instance.CurrentArea];
            progressText.text = PlayerPrefsManager.Instance.CurrentLevelInArea.ToString() + "/"
            + PlayerPrefsManager.Instance.numberOfLevelsInArea[PlayerPrefsManager.Instance.CurrentArea].ToString();
        }
    }

    public void LoadCurrentArea()
    {
        // Area 3 loads the scene "Area3".
        LevelManager.Instance.SceneFaderInOut("Area"+ currentArea.ToString());
    }
}
