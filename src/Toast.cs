/*
 * Shows a message in a UI Text for a set time and then fades it out. ShowToast starts a coroutine
 * that makes the text fully opaque and visible, then counts frame time until duration has passed.
 * It then runs the fade coroutine for 0.2 seconds, which lowers alpha to zero and deactivates the
 * text object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    public Text txt;

    void Start()
    {
    }

    public void ShowToast(string text, float duration)
    {
        StartCoroutine(showToastCOR(text, duration));
    }

    private IEnumerator showToastCOR(string text, float duration)
    {
        // Alpha is set back to 1 because a previous fade leaves it at 0.
        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 1);
        txt.gameObject.SetActive(true);
        txt.text = text;

        float counter = 0;
        while (counter < duration)
        {
            counter += Time.deltaTime;
            yield return null;
        }

        yield return (fadeInAndOut(txt, false, 0.2f));
    }

    IEnumerator fadeInAndOut(Text targetText, bool fadeIn, float duration)
    {
        float startAlpha, endAlpha;

        if (fadeIn)
        {
            startAlpha = 0f;
            endAlpha = 1f;
        }
        else
        {
            startAlpha = 1f;
            endAlpha = 0f;
        }

        Color currentColor = txt.color;
        float counter = 0f;

        while (counter < duration)
        {
            counter += Time.deltaTime;
            // Lerp clamps, so alpha lands exactly on endAlpha even when counter overshoots. A duration
            // of 0 skips the loop.
            float alpha = Mathf.Lerp(startAlpha, endAlpha, counter / duration);

            // Example: halfway through a 0.2 s fade-out, a counter of 0.1 gives alpha 0.5.
            targetText.color = new Color(currentColor.r, currentColor.g, currentColor.b, alpha);
            yield return null;
        }

        txt.gameObject.SetActive(false);
    }
}
