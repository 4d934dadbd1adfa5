/*
 * Shows the daily reward calendar with one item per day and lets the player claim today's reward.
 * Item labels and the claim/received buttons are set at startup from DailyRewardManager. UpdateUI
 * sets each item's state from the next available day and from whether today's reward was claimed.
 * ClaimReward hands the matching item to the manager, which shows its claimed popup.
 */
using Doozy.Engine.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : MonoBehaviour
{
	/// <summary>
	/// When set, Start shows the button that calls NextDayForDebug.
	/// </summary>
	public bool isDebug;

	public Button nextDayButton;

	public Button claimButton;

	public Button receivedButton;

	public ParticleSystem VFX;

	public List<DailyRewardItem> rewardItems;

	private UIPopup thisPopup;

	private void Awake()
	{
		thisPopup = GetComponent<UIPopup>();
		foreach (DailyRewardItem rewardItem in rewardItems)
		{
			rewardItem.GetComponent<DailyRewardItem>().SetDayText(I2.Loc.ScriptLocalization.Day + " " + rewardItem.day);
		}
	}

	private void Start()
	{
		if (isDebug)
		{
			nextDayButton?.gameObject.SetActive(value: true);
		}
		if (DailyRewardManager.instance.todayRewardClaimed)
		{
			claimButton.gameObject.SetActive(value: false);
			receivedButton.gameObject.SetActive(value: true);
		}
		else
		{
			claimButton.gameObject.SetActive(value: true);
			receivedButton.gameObject.SetActive(value: false);
		}
	}

	public void InitAfterShow()
	{
	}

	public void UpdateUI()
	{
		foreach (DailyRewardItem rewardItem in rewardItems)
		{
			// Checks run in order, so the first match wins. Example with next available day 3 and
			// today unclaimed: days 1 and 2 show as claimed, day 3 as available, and day 4 onward
			// as not available. If today is claimed and the last claim day is 2, day 2 shows
			// received today, day 1 claimed, and day 3 onward not available.
			if (rewardItem.day == PlayerPrefsManager.Instance.LastDailyRewardClaimDay && DailyRewardManager.instance.todayRewardClaimed)
			{
				rewardItem.GetComponent<DailyRewardItem>().UpdateUI(DailyRewardItem.State.RewardReceivedToday);
			}
			else if (rewardItem.day < DailyRewardManager.instance.nextAvailableRewardDay)
			{
				rewardItem.GetComponent<DailyRewardItem>().UpdateUI(DailyRewardItem.State.ClaimedReward);
			}
			else if (rewardItem.day > DailyRewardManager.instance.nextAvailableRewardDay || (rewardItem.day == DailyRewardManager.instance.nextAvailableRewardDay && DailyRewardManager.instance.todayRewardClaimed))
			{
				rewardItem.GetComponent<DailyRewardItem>().UpdateUI(DailyRewardItem.State.RewardNotAvailable);
			}
			else if (rewardItem.day == DailyRewardManager.instance.nextAvailableRewardDay && !DailyRewardManager.instance.todayRewardClaimed)
			{
				rewardItem.GetComponent<DailyRewardItem>().UpdateUI(DailyRewardItem.State.RewardAvailable);
			}
		}
	}

	public void ClaimReward()
	{
		AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.chestOpen);
		// If no item matches the next available day, no claimed popup appears, but this popup
		// still hides.
		foreach (DailyRewardItem rewardItem in rewardItems)
		{
			if (rewardItem.day == DailyRewardManager.instance.nextAvailableRewardDay)
			{
				DailyRewardManager.instance.ShowClaimedRewardPopup(rewardItem);
				break;
			}
		}
		thisPopup.Hide(false);
	}

	public void NextDayForDebug()
	{
		DailyRewardManager.instance.GoToNextDay();
	}
}
