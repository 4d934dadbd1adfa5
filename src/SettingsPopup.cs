/*
 * Settings screen for music, sound and the player's name. Each setting shows exactly one of its
 * two buttons, on or off. Awake sets them from saved preferences, and each toggle applies the
 * change to audio, swaps the buttons and saves the new value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Analytics;
using GameAnalyticsSDK;
using Doozy.Engine.UI;
using RTLTMPro;

public class SettingsPopup : MonoBehaviour
{
    public RTLTextMeshPro username;
    public Button musicOn;
    public Button musicOff;
    public Button soundOn;
    public Button soundOff;

    private void Awake()
    {
        bool isMusicOn = PlayerPrefsManager.Instance.IsMusicOn;
        bool isSoundOn = PlayerPrefsManager.Instance.IsSoundOn;

        musicOn.gameObject.SetActive(isMusicOn);
        musicOff.gameObject.SetActive(!isMusicOn);

        soundOn.gameObject.SetActive(isSoundOn);
        soundOff.gameObject.SetActive(!isSoundOn);
        username.text = PlayerPrefsManager.Instance.PlayerUsername;
    }

    public void MusicToggle(bool on)
    {
        AudioManager.Instance.MusicToggle(on);
        musicOn.gameObject.SetActive(on);
        musicOff.gameObject.SetActive(!on);
        // The preference is saved only after the audio change and the button swap, so Awake shows
        // the same state the next time.
        PlayerPrefsManager.Instance.IsMusicOn = on;
    }

    public void SoundToggle(bool on)
    {
        AudioManager.Instance.SFXToggle(on);
        soundOn.gameObject.SetActive(on);
        soundOff.gameObject.SetActive(!on);
        PlayerPrefsManager.Instance.IsSoundOn = on;
    }

    public void OpenChangeNamePopup()
    {
        UIManager.Instance.ShowChangeNamePopup();
    }

    /// <summary>
    /// Updates the label after a name change, since Awake reads the saved name only once.
    /// </summary>
    public void ChangeNameLabel( string name)
    {
        username.text = name;
    }

}
