using UnityEngine;

/// <summary>
/// Holds the game's audio sources and clips. Music plays on its own source and the sound effects
/// on the mid and high sources, so music and sound can be muted apart from each other.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioSource musicAudioSource;
    public AudioSource midAudioSource;
    public AudioSource highAudioSource;

    public AudioClip pickUp;
    public AudioClip chestOpen;
    public AudioClip addToGem;
    public AudioClip addToEnergy;
    public AudioClip levelPassed;
    public AudioClip levelFailed;
    public AudioClip getBonus;
    public AudioClip enemyKill;
    public AudioClip cardUpgrade;

    void Awake()
    {
        // The first instance is kept across scenes so the music goes on playing; a later copy
        // removes itself.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Starts the looping music and applies the saved music and sound choices.
    /// </summary>
    void Start()
    {
        musicAudioSource.loop = true;
        musicAudioSource.Play();
        MusicToggle(PlayerPrefsManager.Instance.IsMusicOn);
        SFXToggle(PlayerPrefsManager.Instance.IsSoundOn);
    }

    public void MusicToggle(bool on)
    {
        musicAudioSource.mute = !on;
    }

    public void SFXToggle(bool on)
    {
        midAudioSource.mute = !on;
        highAudioSource.mute = !on;
    }
}
