/*
 * Shows a tower card's stat rows (impact damage, damage over time, speed, range, slow/stun, splash
 * radius) and its power, each with a value, a progress bar and the gain the next upgrade would
 * bring. Init must run first: it stores the card's identity, reads its upgrade level and power,
 * and fills the two damage bars from the level history. UpdateUpgradeParamUI then rereads the
 * level, hides rows that do not apply to the card, and refreshes every row. With towerUpgrading
 * true, texts count up and bars grow through coroutines over about one second; otherwise they jump
 * straight to their final values.
 */
using DG.Tweening;
using RTLTMPro;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardPropertiesPopup : MonoBehaviour
{
	public ParticleSystem upgradeFX;

	public GameObject impactDamage;

	public GameObject damageOverTime;

	public GameObject speed;

	public GameObject range;

	public GameObject slowStun;

	public GameObject splashRadius;

	public Image impactDamageProgress;

	public Image damageOverTimeProgress;

	public Image speedProgress;

	public Image rangeProgress;

	public Image slowStunProgress;

	public Image splashRadiusProgress;

	public RTLTextMeshPro impactDamageProgressText;

	public RTLTextMeshPro damageOverTimeProgressText;

	public RTLTextMeshPro speedProgressText;

	public RTLTextMeshPro rangeProgressText;

	public RTLTextMeshPro slowStunProgressText;

	public RTLTextMeshPro splashRadiusProgressText;

	/// <summary>
	/// These labels show "+N", the gain the next level brings, and stay empty at max level or when
	/// the next level adds nothing.
	/// </summary>
	public RTLTextMeshPro impactDamageUpdateAmount;

	public RTLTextMeshPro damageOverTimeUpdateAmount;

	public RTLTextMeshPro speedUpdateAmount;

	public RTLTextMeshPro rangeUpdateAmount;

	public RTLTextMeshPro slowStunUpdateAmount;

	public RTLTextMeshPro splashRadiusUpdateAmount;

	public RTLTextMeshPro powerText;

	private Card.CardName cardName;

	private TowerManager.TowerRace towerRace;

	private TowerManager.TowerType towerType;

	private Card.CardType cardType;

	private int upgradeLevel;

	private int maxUpgradeLevel;

	/// <summary>
	/// Running totals built by ComputeFillAmount: each level whose stat rises over the level before
	/// adds 1/maxUpgradeLevel.
	/// </summary>
	private float impactDamageFillAmount;

	private float damageOverTimeFillAmount;

	private float fireIntervalFillAmount;

	private float rangeFillAmount;

	private float slowStunFillAmount;

	private float splashRadiusFillAmount;

	/// <summary>
	/// Holds the power shown before the latest refresh so UpdatePowerUI can count up from it. Init
	/// sets both this and currentPowerValue to the current power, so the first refresh shows no
	/// change.
	/// </summary>
	private int prevPowerValue;

	private int currentPowerValue;

	/// <summary>
	/// Set on each UpdateUpgradeParamUI call and read by the Incremental helpers to choose between
	/// an animated and an instant update.
	/// </summary>
	private bool towerUpgrading;

	private void Start()
	{
	}

	/// <summary>
	/// Must be called before UpdateUpgradeParamUI, which relies on the card name and type stored
	/// here.
	/// </summary>
	public void Init(Card.CardName cardName, TowerManager.TowerRace towerRace, TowerManager.TowerType towerType, Card.CardType cardType)
	{
		this.cardName = cardName;
		this.towerRace = towerRace;
		this.towerType = towerType;
		this.cardType = cardType;
		upgradeLevel = CardManager.Instance.GetCardUpgradeLevel(cardName);
		maxUpgradeLevel = CardManager.Instance.maxUpgradeLevel[cardType];
		prevPowerValue = (currentPowerValue = TowerManager.Instance.GetPower(cardName));
		ComputeFillAmount();
	}

	/// <summary>
	/// Walks levels 1 to upgradeLevel and, for each stat, adds one step of 1/maxUpgradeLevel
	/// whenever the value at level i exceeds the value at level i-1. Example: maxUpgradeLevel 10,
	/// upgradeLevel 3, impact damage rising at levels 1 and 3 only gives 0.2. The totals add onto
	/// the fields' current values, so they start from zero only on a fresh instance.
	/// </summary>
	private void ComputeFillAmount()
	{
		for (int i = 1; i <= upgradeLevel; i++)
		{
			if (TowerManager.Instance.GetImpactDamage(cardName, i) > TowerManager.Instance.GetImpactDamage(cardName, i - 1))
			{
				impactDamageFillAmount += 1f / maxUpgradeLevel;
			}
			if (TowerManager.Instance.GetDamageOverTime(cardName, i) > TowerManager.Instance.GetDamageOverTime(cardName, i - 1))
			{
				damageOverTimeFillAmount += 1f / maxUpgradeLevel;
			}
			if (TowerManager.Instance.GetFireInterval(cardName, i) > TowerManager.Instance.GetFireInterval(cardName, i - 1))
			{
				fireIntervalFillAmount += 1f / maxUpgradeLevel;
			}
			if (TowerManager.Instance.GetRange(cardName, i) > TowerManager.Instance.GetRange(cardName, i - 1))
			{
				rangeFillAmount += 1f / maxUpgradeLevel;
			}
			if (TowerManager.Instance.GetStunTime(cardName, i) > TowerManager.Instance.GetStunTime(cardName, i - 1))
			{
				slowStunFillAmount += 1f / maxUpgradeLevel;
			}
			if (TowerManager.Instance.GetSplashRadius(cardName, i) > TowerManager.Instance.GetSplashRadius(cardName, i - 1))
			{
				splashRadiusFillAmount += 1f / maxUpgradeLevel;
			}
		}
		// Only the two damage bars take these totals; the other bars get their fill from their own
		// Update methods on every refresh.
		impactDamageProgress.fillAmount = impactDamageFillAmount;
		damageOverTimeProgress.fillAmount = damageOverTimeFillAmount;
	}

	/// <summary>
	/// Rereads the level and max level so the rows reflect the current upgrade, then refreshes
	/// every row in turn. Pass true right after an upgrade to animate the change.
	/// </summary>
	public void UpdateUpgradeParamUI(bool towerUpgrading = false)
	{
		upgradeLevel = CardManager.Instance.GetCardUpgradeLevel(cardName);
		maxUpgradeLevel = CardManager.Instance.maxUpgradeLevel[cardType];
		this.towerUpgrading = towerUpgrading;
		EnableDisableParams();
		UpdateImpactDamageUI();
		UpdateDamageOverTimeUI();
		UpdateSpeedUI();
		UpdateRangeUI();
		UpdateSlowStunUI();
		UpdateSplashRadiusUI();
		UpdatePowerUI();
	}

	/// <summary>
	/// Hides the rows that do not apply to the given card; cards not listed keep every row. It only
	/// ever deactivates, so a row hidden once stays hidden on later calls.
	/// </summary>
	private void EnableDisableParams()
	{
		switch (cardName)
		{
		case Card.CardName.SingleTargetTower1:
		case Card.CardName.SingleTargetTower2:
		case Card.CardName.SingleTargetTower3:
		case Card.CardName.SingleTargetTower4:
			damageOverTime.SetActive(value: false);
			slowStun.SetActive(value: false);
			splashRadius.SetActive(value: false);
			break;
		case Card.CardName.PoisonTower1:
			impactDamage.SetActive(value: false);
			slowStun.SetActive(value: false);
			splashRadius.SetActive(value: false);
			break;
		case Card.CardName.PoisonTower2:
		case Card.CardName.PoisonTower3:
			slowStun.SetActive(value: false);
			splashRadius.SetActive(value: false);
			break;
		case Card.CardName.PoisonTower4:
			slowStun.SetActive(value: false);
			break;
		case Card.CardName.FreezTower1:
		case Card.CardName.FreezTower2:
		case Card.CardName.FreezTower3:
			damageOverTime.SetActive(value: false);
			splashRadius.SetActive(value: false);
			break;
		case Card.CardName.SplashTower1:
		case Card.CardName.SplashTower2:
		case Card.CardName.SplashTower4:
			damageOverTime.SetActive(value: false);
			slowStun.SetActive(value: false);
			break;
		case Card.CardName.SplashTower3:
			damageOverTime.SetActive(value: false);
			break;
		case Card.CardName.BreakTower1:
		case Card.CardName.BreakTower2:
			damageOverTime.SetActive(value: false);
			slowStun.SetActive(value: false);
			splashRadius.SetActive(value: false);
			break;
		case Card.CardName.BreakTower3:
			damageOverTime.SetActive(value: false);
			slowStun.SetActive(value: false);
			break;
		case Card.CardName.BreakTower4:
			slowStun.SetActive(value: false);
			break;
		}
	}

	private void UpdateImpactDamageUI()
	{
		// At level 1 or below there is no earlier level, so the text counts up from 0. Values are
		// truncated to int for display.
		int previousValue = (int)((upgradeLevel > 1) ? TowerManager.Instance.GetImpactDamage(cardName, upgradeLevel - 1) : 0f);
		int currentValue = (int)TowerManager.Instance.GetImpactDamage(cardName, upgradeLevel);
		// At max level, next equals current, so the "+N" label is left empty.
		int nextValue = (int)((upgradeLevel < maxUpgradeLevel) ? TowerManager.Instance.GetImpactDamage(cardName, upgradeLevel + 1) : currentValue);
		int maxValue = (int)TowerManager.Instance.GetImpactDamage(cardName, maxUpgradeLevel);
		impactDamageUpdateAmount.text = ((nextValue > currentValue) ? ("+" + (nextValue - currentValue)) : "");
		IncrementalTextAdd(previousValue, currentValue, impactDamageProgressText);
		// The damage bars move only on an upgrade that raised the stat, by one 1/maxUpgradeLevel
		// step, matching how ComputeFillAmount built them; without an upgrade they keep the value
		// set in Init.
		if (towerUpgrading && currentValue > previousValue)
		{
			IncrementalProgressAdd(impactDamageProgress);
		}
	}

	private void UpdateDamageOverTimeUI()
	{
		// Follows the same steps as UpdateImpactDamageUI, for damage over time.
		int previousValue = (int)((upgradeLevel > 1) ? TowerManager.Instance.GetDamageOverTime(cardName, upgradeLevel - 1) : 0f);
		int currentValue = (int)TowerManager.Instance.GetDamageOverTime(cardName, upgradeLevel);
		int nextValue = (int)((upgradeLevel < maxUpgradeLevel) ? TowerManager.Instance.GetDamageOverTime(cardName, upgradeLevel + 1) : currentValue);
		int maxValue = (int)TowerManager.Instance.GetDamageOverTime(cardName, maxUpgradeLevel);
		damageOverTimeUpdateAmount.text = ((nextValue > currentValue) ? ("+" + (nextValue - currentValue)) : "");
		IncrementalTextAdd(previousValue, currentValue, damageOverTimeProgressText);
		if (towerUpgrading && currentValue > previousValue)
		{
			IncrementalProgressAdd(damageOverTimeProgress);
		}
	}

	private void UpdateSpeedUI()
	{
		int previousValue = ((upgradeLevel > 1) ? TowerManager.Instance.GetSpeed(cardName, upgradeLevel - 1) : 0);
		int currentValue = TowerManager.Instance.GetSpeed(cardName, upgradeLevel);
		int nextValue = ((upgradeLevel < maxUpgradeLevel) ? TowerManager.Instance.GetSpeed(cardName, upgradeLevel + 1) : currentValue);
		int maxSpeed = TowerManager.Instance.GetSpeed(cardName, maxUpgradeLevel);
		int minSpeed = TowerManager.Instance.GetSpeed(cardName, 1);
		speedUpdateAmount.text = ((nextValue > currentValue) ? ("+" + (nextValue - currentValue)) : "");
		IncrementalTextAdd(previousValue, currentValue, speedProgressText);
		// The bar is normalised between the level-1 value and the max-level value. Example: min 2,
		// max 6, current 4 gives 0.5. If min equals max, the divisor is 1, so the bar is empty.
		IncrementalProgressAdd((float)(previousValue - minSpeed) / Mathf.Max(1, maxSpeed - minSpeed), (float)(currentValue - minSpeed) / Mathf.Max(1, maxSpeed - minSpeed), speedProgress);
	}

	private void UpdateRangeUI()
	{
		// Range follows the speed pattern, but its float values are truncated to int before the
		// bar is normalised, so 3.9 counts as 3.
		int previousValue = (int)((upgradeLevel > 1) ? TowerManager.Instance.GetRange(cardName, upgradeLevel - 1) : 0f);
		int currentValue = (int)TowerManager.Instance.GetRange(cardName, upgradeLevel);
		int nextValue = (int)((upgradeLevel < maxUpgradeLevel) ? TowerManager.Instance.GetRange(cardName, upgradeLevel + 1) : currentValue);
		int maxRange = (int)TowerManager.Instance.GetRange(cardName, maxUpgradeLevel);
		int minRange = (int)TowerManager.Instance.GetRange(cardName, 1);
		rangeUpdateAmount.text = ((nextValue > currentValue) ? ("+" + (nextValue - currentValue)) : "");
		IncrementalTextAdd(previousValue, currentValue, rangeProgressText);
		// At level 1, previousValue is 0, so the start fraction can fall below 0. When the bar is
		// animated it starts from its current fill rather than from this first fraction.
		IncrementalProgressAdd((float)(previousValue - minRange) / Mathf.Max(1, maxRange - minRange), (float)(currentValue - minRange) / Mathf.Max(1, maxRange - minRange), rangeProgress);
	}

	private void UpdateSlowStunUI()
	{
		float previousValue = ((upgradeLevel > 1) ? TowerManager.Instance.GetStunTime(cardName, upgradeLevel - 1) : 0f);
		float currentValue = TowerManager.Instance.GetStunTime(cardName, upgradeLevel);
		float nextValue = ((upgradeLevel < maxUpgradeLevel) ? TowerManager.Instance.GetStunTime(cardName, upgradeLevel + 1) : currentValue);
		float maxValue = TowerManager.Instance.GetStunTime(cardName, maxUpgradeLevel);
		float minValue = TowerManager.Instance.GetStunTime(cardName, 1);
		// Values are scaled by 100 and truncated so the text and bar work in hundredths: 0.25
		// becomes 25, and a next value of 0.5 then shows "+25".
		previousValue = (int)(previousValue * 100f);
		currentValue = (int)(currentValue * 100f);
		nextValue = (int)(nextValue * 100f);
		maxValue = (int)(maxValue * 100f);
		minValue = (int)(minValue * 100f);
		slowStunUpdateAmount.text = ((nextValue > currentValue) ? ("+" + (nextValue - currentValue)) : "");
		IncrementalTextAdd(previousValue, currentValue, slowStunProgressText);
		// The divisor has a floor of 1, as with the speed bar, but here it is counted in
		// hundredths.
		IncrementalProgressAdd((previousValue - minValue) / Mathf.Max(1f, maxValue - minValue), (currentValue - minValue) / Mathf.Max(1f, maxValue - minValue), slowStunProgress);
	}

	private void UpdateSplashRadiusUI()
	{
		float previousValue = ((upgradeLevel > 1) ? TowerManager.Instance.GetSplashRadius(cardName, upgradeLevel - 1) : 0f);
		float currentValue = TowerManager.Instance.GetSplashRadius(cardName, upgradeLevel);
		float nextValue = ((upgradeLevel < maxUpgradeLevel) ? TowerManager.Instance.GetSplashRadius(cardName, upgradeLevel + 1) : currentValue);
		float maxValue = TowerManager.Instance.GetSplashRadius(cardName, maxUpgradeLevel);
		float minValue = TowerManager.Instance.GetSplashRadius(cardName, 1);
		// Uses the same hundredths scaling as the slow/stun row.
		previousValue = (int)(previousValue * 100f);
		currentValue = (int)(currentValue * 100f);
		nextValue = (int)(nextValue * 100f);
		maxValue = (int)(maxValue * 100f);
		minValue = (int)(minValue * 100f);
		splashRadiusUpdateAmount.text = ((nextValue > currentValue) ? ("+" + (nextValue - currentValue)) : "");
		IncrementalTextAdd(previousValue, currentValue, splashRadiusProgressText);
		IncrementalProgressAdd((previousValue - minValue) / Mathf.Max(1f, maxValue - minValue), (currentValue - minValue) / Mathf.Max(1f, maxValue - minValue), splashRadiusProgress);
	}

	/// <summary>
	/// Power text always uses the short number format and turns green while it counts during an
	/// upgrade.
	/// </summary>
	private void UpdatePowerUI()
	{
		currentPowerValue = TowerManager.Instance.GetPower(cardName);
		IncrementalTextAdd(prevPowerValue, currentPowerValue, powerText, changeColor: true, shortNum: true);
		// Stored so the next refresh counts up from the value shown now.
		prevPowerValue = currentPowerValue;
	}

	/// <summary>
	/// While upgrading, hands off to a coroutine that counts from firstAmount to lastAmount;
	/// otherwise writes lastAmount at once. With shortNum set, the number goes through
	/// GameManager.NumberToDisplayText.
	/// </summary>
	public void IncrementalTextAdd(float firstAmount, float lastAmount, RTLTextMeshPro textComponent, bool changeColor = false, bool shortNum = false)
	{
		if (towerUpgrading)
		{
			StartCoroutine(_IncrementalTextAdd(firstAmount, lastAmount, textComponent, changeColor, shortNum));
		}
		else
		{
			textComponent.text = (shortNum ? GameManager.Instance.NumberToDisplayText(lastAmount) : lastAmount.ToString());
		}
	}

	/// <summary>
	/// Counts in 20 steps 0.05 s apart (about one second) while DOTween pops the text to 1.5x
	/// scale. Example: counting from 100 to 200 steps by 5 and shows 105, 110 and so on up to 200.
	/// </summary>
	private IEnumerator _IncrementalTextAdd(float firstAmount, float lastAmount, RTLTextMeshPro textComponent, bool changeColor = false, bool shortNum = false)
	{
		WaitForSeconds wfs = new WaitForSeconds(0.05f);
		float inc = (lastAmount - firstAmount) / 20f;
		textComponent.DOScale(1.5f, 0.2f);
		// Saved so the green tint can be undone at the end.
		Color origColor = textComponent.color;
		if (changeColor)
		{
			textComponent.DOColor(Color.green, 0.2f);
		}
		for (int i = 0; i < 20; i++)
		{
			firstAmount += inc;
			textComponent.text = (shortNum ? GameManager.Instance.NumberToDisplayText((int)firstAmount) : ((int)firstAmount).ToString());
			yield return wfs;
		}
		textComponent.DOScale(1f, 0.2f);
		if (changeColor)
		{
			textComponent.DOColor(origColor, 0.2f);
		}
		// The final write uses lastAmount itself, so truncation or float drift in the steps never
		// leaves a wrong last value.
		textComponent.text = (shortNum ? GameManager.Instance.NumberToDisplayText(lastAmount) : lastAmount.ToString());
	}

	/// <summary>
	/// Makes the same animated-or-instant choice as IncrementalTextAdd, for a bar's fillAmount.
	/// </summary>
	public void IncrementalProgressAdd(float firstAmount, float lastAmount, Image progressImage)
	{
		if (towerUpgrading)
		{
			StartCoroutine(_IncrementalProgressAdd(firstAmount, lastAmount, progressImage));
		}
		else
		{
			progressImage.fillAmount = lastAmount;
		}
	}

	private IEnumerator _IncrementalProgressAdd(float firstAmount, float lastAmount, Image progressImage)
	{
		WaitForSeconds wfs = new WaitForSeconds(0.05f);
		// The step is taken from the bar's current fill, so the animation starts wherever the bar
		// stands.
		float inc = (lastAmount - progressImage.fillAmount) / 20f;
		for (int i = 0; i < 20; i++)
		{
			progressImage.fillAmount += inc;
			yield return wfs;
		}
		// Snaps to the exact target after the 20 steps to drop float drift.
		progressImage.fillAmount = lastAmount;
	}

	/// <summary>
	/// Always animates, whatever towerUpgrading holds; callers check it first.
	/// </summary>
	public void IncrementalProgressAdd(Image progressImage)
	{
		StartCoroutine(_IncrementalProgressAdd(progressImage));
	}

	private IEnumerator _IncrementalProgressAdd(Image progressImage)
	{
		WaitForSeconds wfs = new WaitForSeconds(0.05f);
		// Adds one upgrade step of 1/maxUpgradeLevel in 20 parts: maxUpgradeLevel 10 gives 0.005
		// per step and 0.1 in all. There is no final snap, so the step adds onto whatever fill the
		// bar already had.
		float inc = 1f / maxUpgradeLevel / 20f;
		for (int i = 0; i < 20; i++)
		{
			progressImage.fillAmount += inc;
			yield return wfs;
		}
	}
}
