/*
 * Plays the popup's particle effect after it shows, if an effect is assigned.
 */
using UnityEngine;

public class ClaimedRewardPopup : MonoBehaviour
{
	public ParticleSystem VFX;

	public void InitAfterShow()
	{
		if (VFX)
		{
			VFX.Play();
		}
	}
}
