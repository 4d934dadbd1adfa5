using UnityEngine;

public class PopupIconText : MonoBehaviour
{
    public ParticleSystem VFX;
    public bool showFX;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Plays the particle effect and bonus sound only when showFX is set; otherwise nothing
    /// happens.
    /// </summary>
    public void PlayVFX()
    {
        if (showFX)
        {
            VFX.Play();
            AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.getBonus);
        }
    }
}
