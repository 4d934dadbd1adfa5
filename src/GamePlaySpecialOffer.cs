/*
 * Runs the in-game booster offer popup for UIManager's current booster: either reduce boss health,
 * or a level-fail bundle of energy plus one extra reward. Awake fills the texts for that booster
 * and subscribes to gem and coin changes, which OnDestroy unsubscribes. The player can watch an
 * ad, which grants the base reward, or pay gems, which grants four times the level-fail reward. In
 * both cases ActiveBooster applies the effect and hides the popup.
 */
using Doozy.Engine.UI;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GamePlaySpecialOffer : MonoBehaviour
{
	public UIPopup thisPopup;

	public RTLTextMeshPro descriptionText;

	public RTLTextMeshPro gemAmountText;

	public RTLTextMeshPro coinAmountText;

	public RTLTextMeshPro gemCostText;

	public RTLTextMeshPro box2Title;

	public RTLTextMeshPro box1Description;

	public RTLTextMeshPro box2Description;

	public Image image;

	public ParticleSystem VFX;

	private void Awake()
	{
		coinAmountText.text = GameManager.Instance.NumberToDisplayText(GameManager.Instance.CoinAmount);
		gemAmountText.text = GameManager.Instance.NumberToDisplayText(GameManager.Instance.GemAmount);
		// These subscriptions are removed in OnDestroy; otherwise the manager would keep calling
		// into a destroyed popup.
		GameManager.Instance.GemAmountChangedEvent += UpdateGemAmount;
		GameManager.Instance.CoinAmountChangedEvent += UpdateCoinAmount;
		switch (UIManager.Instance.CurrentBooster)
		{
		case UIManager.BoosterType.ReduceBossHealth:
		{
			// The boss offer costs a third of the booster price, using integer division: a price
			// of 10 shows x3.
			gemCostText.text = "x" + (PlayerPrefsManager.Instance.BoosterGemPrice / 3);
			descriptionText.text = I2.Loc.ScriptLocalization.Reduce_Boss_Desc;
			// The term's translation for the current language is itself a term name, which is then
			// resolved to the sprite.
			string imageTerm = I2.Loc.LocalizationManager.GetTermData("Reduce Boss Health Image").GetTranslation(I2.Loc.LocalizationManager.GetAllLanguages().IndexOf(I2.Loc.LocalizationManager.CurrentLanguage));
			image.sprite = I2.Loc.LocalizationManager.GetTranslatedObject<Sprite>(imageTerm);
			break;
		}
		case UIManager.BoosterType.LevelFail:
			gemCostText.text = "x" + PlayerPrefsManager.Instance.BoosterGemPrice;
			// The box shows the base energy, TowerSpawnerCost times 10, which ActiveBooster grants
			// before any multiplier.
			box1Description.text = "x" + GameManager.Instance.TowerSpawnerCost * 10;
			switch (UIManager.Instance.FailLevelSpecialOffer)
			{
			case UIManager.FailLevelSpecialOfferType.Energy:
				image.sprite = UIManager.Instance.energySprite;
				box2Description.text = "x" + GameManager.Instance.TowerSpawnerCost * 10;
				box2Title.text = I2.Loc.ScriptLocalization.Energy;
				break;
			case UIManager.FailLevelSpecialOfferType.AutoMerge:
				image.sprite = UIManager.Instance.autoMergeSprite;
				// Timed boosters are labelled as lasting 15 minutes.
				box2Description.text = 15.ToString() + I2.Loc.ScriptLocalization.Minutes;
				box2Title.text = I2.Loc.ScriptLocalization.Auto_Merge;
				break;
			case UIManager.FailLevelSpecialOfferType.Attack2x:
				image.sprite = UIManager.Instance.attack2xSprite;
				box2Description.text = 15.ToString() + I2.Loc.ScriptLocalization.Minutes;
				box2Title.text = I2.Loc.ScriptLocalization.Attack2x;
				break;
			case UIManager.FailLevelSpecialOfferType.Energy2x:
				image.sprite = UIManager.Instance.energy2xSprite;
				box2Description.text = 15.ToString() + I2.Loc.ScriptLocalization.Minutes;
				box2Title.text = I2.Loc.ScriptLocalization.Energy_2x;
				break;
			case UIManager.FailLevelSpecialOfferType.Coin:
				image.sprite = UIManager.Instance.coinSprite;
				box2Description.text = "x" + PlayerPrefsManager.Instance.LevelFailCoinReward;
				box2Title.text = I2.Loc.ScriptLocalization.Coin;
				break;
			}
			break;
		}
	}

	private void OnDestroy()
	{
		GameManager.Instance.GemAmountChangedEvent -= UpdateGemAmount;
		GameManager.Instance.CoinAmountChangedEvent -= UpdateCoinAmount;
	}

	public void InitAfterShow()
	{
		// The popup is moved under the main view first, and then the effect plays.
		SetParent();
		VFX.Play();
	}

	private void onAdReward(AdManager.RewardType rewardType)
	{
		// Ad rewards never cost gems and get the 1x level-fail multiplier.
		ActiveBooster(decreaseGem: false);
	}

	public void OnAdButtonClicked()
	{
		// Any booster other than the two handled here keeps the Default reward type.
		AdManager.RewardType rewardType = AdManager.RewardType.Default;
		switch (UIManager.Instance.CurrentBooster)
		{
		case UIManager.BoosterType.ReduceBossHealth:
			rewardType = AdManager.RewardType.BossHealthReduce;
			break;
		case UIManager.BoosterType.LevelFail:
			rewardType = AdManager.RewardType.LevelFail;
			break;
		}
		AdManager.Instance.ShowAd(onAdReward, rewardType);
	}

	public void OnPayGemButtonClicked()
	{
		// The gem check uses the same prices shown in Awake: a third of the booster price for the
		// boss offer and the full price for level fail. If the player is short of gems, the
		// buy-gem offer opens and this popup stays up.
		if ((UIManager.Instance.CurrentBooster == UIManager.BoosterType.ReduceBossHealth && GameManager.Instance.GemAmount >= PlayerPrefsManager.Instance.BoosterGemPrice / 3) || (UIManager.Instance.CurrentBooster == UIManager.BoosterType.LevelFail && GameManager.Instance.GemAmount >= PlayerPrefsManager.Instance.BoosterGemPrice))
		{
			ActiveBooster(decreaseGem: true);
		}
		else
		{
			UIManager.Instance.ShowBuyGemOfferPopup();
		}
	}

	private void ActiveBooster(bool decreaseGem)
	{
		switch (UIManager.Instance.CurrentBooster)
		{
		case UIManager.BoosterType.ReduceBossHealth:
			EnemySpawner.Instance.ReduceBossHeath();
			GameManager.Instance.FightBoss();
			if (decreaseGem)
			{
				GameManager.Instance.DecreaseGem(PlayerPrefsManager.Instance.BoosterGemPrice / 3, "Booster", UIManager.Instance.CurrentBooster.ToString());
			}
			break;
		case UIManager.BoosterType.LevelFail:
		{
			// Paying gems quadruples every level-fail reward: with TowerSpawnerCost 5, the energy
			// is 50 through an ad and 200 through gems.
			int rewardMultiplier = (decreaseGem ? 4 : 1);
			// Energy is granted for every level-fail offer, before the offer's own reward.
			GameManager.Instance.AddEnergy(GameManager.Instance.TowerSpawnerCost * 10 * rewardMultiplier, "GamePlay", "LevelFailOffer");
			switch (UIManager.Instance.FailLevelSpecialOffer)
			{
			case UIManager.FailLevelSpecialOfferType.Energy:
				GameManager.Instance.AddEnergy(GameManager.Instance.TowerSpawnerCost * 10 * rewardMultiplier, "GamePlay", "LevelFailOffer");
				break;
			case UIManager.FailLevelSpecialOfferType.AutoMerge:
				// Timed boosters receive the multiplier as their third argument.
				UIManager.Instance.ActiveAutoMerge(false, null, rewardMultiplier);
				break;
			case UIManager.FailLevelSpecialOfferType.Attack2x:
				UIManager.Instance.Active2xAttack(false, null, rewardMultiplier);
				break;
			case UIManager.FailLevelSpecialOfferType.Energy2x:
				UIManager.Instance.Active2xEnergy(false, null, rewardMultiplier);
				break;
			case UIManager.FailLevelSpecialOfferType.Coin:
				GameManager.Instance.AddCoin(PlayerPrefsManager.Instance.LevelFailCoinReward * rewardMultiplier, "Booster", UIManager.Instance.CurrentBooster.ToString());
				break;
			}
			// Gems are taken only after the rewards are applied.
			if (decreaseGem)
			{
				GameManager.Instance.DecreaseGem(PlayerPrefsManager.Instance.BoosterGemPrice, "Booster", UIManager.Instance.CurrentBooster.ToString());
			}
			MasterCanvasUIManager.Instance.SpawnEnergyEffect();
			break;
		}
		}
		// Hides the popup in every path, including boosters with no case here.
		thisPopup.Hide(false);
	}

	private void UpdateGemAmount()
	{
		gemAmountText.text = GameManager.Instance.GemAmountStr;
	}

	private void UpdateCoinAmount()
	{
		coinAmountText.text = GameManager.Instance.CoinAmountStr;
	}

	/// <summary>
	/// Moves the popup under the master canvas main view.
	/// </summary>
	public void SetParent()
	{
		thisPopup.transform.SetParent(MasterCanvasUIManager.Instance.mainView.transform);
	}
}
