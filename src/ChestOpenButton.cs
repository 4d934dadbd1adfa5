/*
 * Opens the chest view in one call: the chest manager runs its post-process and shows the chest,
 * then the open sound and both particle effects play.
 */
using UnityEngine;

public class ChestOpenButton : MonoBehaviour
{
    public ParticleSystem chestOpenVFX;
    public ParticleSystem chestOpeningVFX;
    public void OpenChestViewPostProcessAndShowChest()
    {
        ChestManager.Instance.OpenChestViewPostProcess();
        ChestManager.Instance.ShowChest();
        AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.chestOpen);
        
        chestOpenVFX.Play();
        chestOpeningVFX.Play();

    }
}
