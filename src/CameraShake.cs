/*
 * Jitters the camera's local position for a short time and then puts it back at the position saved
 * in Awake. Other code reaches it through the static Instance.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    Vector3 _originalPos;
    public static CameraShake Instance;

    private void Awake()
    {
        _originalPos = transform.localPosition;
        Instance = this;
    }

    /// <summary>
    /// Stopping all coroutines first means a new shake replaces one that is still running instead
    /// of overlapping it. Instance must have been set by Awake before this is called.
    /// </summary>
    public static void Shake(float duration = 0.3f, float amount = 0.1f)
    {
        Instance.StopAllCoroutines();
        Instance.StartCoroutine(Instance.cShake(duration, amount));
    }

    public IEnumerator cShake(float duration, float amount)
    {
        float endTime = Time.time + duration;

        while (Time.time < endTime)
        {
            transform.localPosition = _originalPos + Random.insideUnitSphere * amount;
            duration -= Time.deltaTime;
            yield return null;
        }

        transform.localPosition = _originalPos;
    }
}
