/*
 * Holds one content transform for the claimed-reward popup and has no behaviour.
 */
using UnityEngine;

public class DailyRewardClaimedRewardPopup : MonoBehaviour
{
    public Transform content;

}
