/*
 * Shows an offer to claim an amount of energy, either by watching an ad or by paying gems for
 * three times that amount, and keeps its own gem and coin labels current. The caller sets the
 * amount through SetEnergyAmount before the buttons are used. Awake subscribes to the game
 * manager's currency events, and OnDestroy removes the same handlers.
 */
using UnityEngine;
using Doozy.Engine.UI;
using RTLTMPro;

public class IdlePopup : MonoBehaviour
{
    public UIPopup thisPopup;
    public RTLTextMeshPro energyAmountText;
    public RTLTextMeshPro gemCostText;
    public RTLTextMeshPro gemAmountText;
    public RTLTextMeshPro coinAmountText;

    /// <summary>
    /// Stays zero until SetEnergyAmount runs, so both reward paths grant nothing if it is never
    /// called.
    /// </summary>
    int energyAmount;

    private void Awake()
    {
        gemCostText.text = "x" + PlayerPrefsManager.Instance.BoosterGemPrice.ToString();
        coinAmountText.text = GameManager.Instance.NumberToDisplayText(GameManager.Instance.CoinAmount);
        gemAmountText.text = GameManager.Instance.NumberToDisplayText(GameManager.Instance.GemAmount);

        // Paired with the removals in OnDestroy so the manager stops calling into a destroyed
        // popup.
        GameManager.Instance.GemAmountChangedEvent += UpdateGemAmount;
        GameManager.Instance.CoinAmountChangedEvent += UpdateCoinAmount;
    }

    private void OnDestroy()
    {
        GameManager.Instance.GemAmountChangedEvent -= UpdateGemAmount;
        GameManager.Instance.CoinAmountChangedEvent -= UpdateCoinAmount;
    }

    public void SetEnergyAmount(int energyAmount)
    {
        this.energyAmount = energyAmount;
        energyAmountText.text = GameManager.Instance.NumberToDisplayText(energyAmount);
    }

    public void InitAfterShow()
    {
        SetParent();
    }

    public void AfterHide()
    {
        MasterCanvasUIManager.Instance.SpawnEnergyEffect();
    }

    /// <summary>
    /// Runs as the ad's reward callback. rewardType is not read: it grants the stored amount once
    /// and closes the popup.
    /// </summary>
    private void onAdReward(AdManager.RewardType rewardType)
    {
        GameManager.Instance.AddEnergy(this.energyAmount, "Reward", "Idle2x");
        this.thisPopup.Hide(false);
    }

    public void OnAdButtonClicked()
    {
        AdManager.Instance.ShowAd(onAdReward, AdManager.RewardType.DoubleEnergy);
    }

    public void OnPayGemButtonClicked()
    {
        // The check allows equality, so with a price of 10 and exactly 10 gems the purchase goes
        // through and leaves 0 gems.
        if (GameManager.Instance.GemAmount >= PlayerPrefsManager.Instance.BoosterGemPrice)
        {
            // With an amount of 50, this grants 150 energy for the single gem price.
            GameManager.Instance.AddEnergy(this.energyAmount * 3, "Reward", "Idle4x");
            GameManager.Instance.DecreaseGem(PlayerPrefsManager.Instance.BoosterGemPrice, "Reward", "Idle4x");
            this.thisPopup.Hide(false);
        }
        else
        {
            UIManager.Instance.ShowBuyGemOfferPopup();
        }
    }

    public void SetParent()
    {
        // Moves the popup under the main view, which InitAfterShow does once the popup is shown.
        thisPopup.transform.SetParent(MasterCanvasUIManager.Instance.mainView.transform);
    }

    private void UpdateGemAmount()
    {
        gemAmountText.text = GameManager.Instance.GemAmountStr;
    }

    private void UpdateCoinAmount()
    {
        coinAmountText.text = GameManager.Instance.CoinAmountStr;
    }
}
