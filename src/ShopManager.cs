/*
 * Drives the shop screen: it shows package prices, starts purchases through IABManager, grants
 * gems when a purchase succeeds, and runs the free chest, chest info popups and gem-to-coin
 * exchanges. Prices reach the labels by two routes: a price-list event registered in Start, and a
 * coroutine started on every OnEnable that polls the product list until it is filled. Each
 * purchase method passes onSuccessfulPurchase as the callback, which adds gems, plays feedback,
 * tells MasterCanvasUIManager which package was bought and reports the gain to three analytics
 * services. Each gem-to-coin exchange checks the balance, moves the currencies and reports both
 * sides of the trade the same way.
 */
using System;
using System.Collections;
using UnityEngine;
using Doozy.Engine.SceneManagement;
using GameAnalyticsSDK;
using Doozy.Engine.UI;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Price labels for packages 1 to 6, filled either from IABManager.priceList or from the
    /// Products list.
    /// </summary>
    public RTLTMPro.RTLTextMeshPro package1PriceText;
    public RTLTMPro.RTLTextMeshPro package2PriceText;
    public RTLTMPro.RTLTextMeshPro package3PriceText;
    public RTLTMPro.RTLTextMeshPro package4PriceText;
    public RTLTMPro.RTLTextMeshPro package5PriceText;
    public RTLTMPro.RTLTextMeshPro package6PriceText;
    // Convert gem to coin buttons
    public UnityEngine.UI.Button gem2Coin1Button;
    public UnityEngine.UI.Button gem2Coin2Button;
    public UnityEngine.UI.Button gem2Coin3Button;

    // Packege Gem Buttons - On State
    public UnityEngine.UI.Button gemButton1;
    /// <summary>
    /// The on and off buttons of a package are used only as the screen position for the gem effect
    /// after a purchase.
    /// </summary>
    public UnityEngine.UI.Button gemButton2;
    public UnityEngine.UI.Button gemButton3;
    public UnityEngine.UI.Button gemButton4;
    public UnityEngine.UI.Button gemButton5;
    public UnityEngine.UI.Button gemButton6;

    // Packege Gem Buttons - Off State
    public UnityEngine.UI.Button gemButton1Off;
    public UnityEngine.UI.Button gemButton2Off;
    public UnityEngine.UI.Button gemButton3Off;
    public UnityEngine.UI.Button gemButton4Off;
    public UnityEngine.UI.Button gemButton5Off;
    public UnityEngine.UI.Button gemButton6Off;

    /// <summary>
    /// Kept so that OnDisable can stop the polling when the shop closes before prices arrive.
    /// </summary>
    private Coroutine initPriceCoroutine;
    /// <summary>
    /// Cached so the polling loop does not create a new wait object on every pass.
    /// </summary>
    private WaitForSeconds oneSecondDelay;

    // Start is called before the first frame update
    void Start()
    {
        // Plain assignment replaces any handler already stored in the event field, so only this
        // shop's handler runs.
        IABManager.instance.PriceListLoadedEvent = new Action(onPriceListLoaded);
        // Covers the case where prices loaded before this shop started, when the event would
        // already have fired.
        if (IABManager.instance.IsPricesLoaded)
        {
            onPriceListLoaded();
            Debug.Log("PriceListLoaded in start of shopManager is called");
        }

        // Created in Start, but OnEnable runs earlier and starts the coroutine first. The
        // coroutine's first wait uses a null oneSecondDelay, which yields for one frame instead of
        // one second.
        oneSecondDelay = new WaitForSeconds(1f);
    }

    private void OnEnable()
    {
        // Billing setup is requested again each time the shop is enabled, before the polling
        // begins.
        IABManager.instance.GooglePlayIABInitialize();
        initPriceCoroutine = StartCoroutine(_InitPrices());
    }

    private void OnDisable()
    {
        if (initPriceCoroutine != null)
            StopCoroutine(initPriceCoroutine);
    }

    /// <summary>
    /// Polls once per pass until billing is initialized and at least one product exists, then fills
    /// all six labels and ends. The enum value cast to int is used as a list index, so Products
    /// must be ordered to match ProductEnum.
    /// </summary>
    private IEnumerator _InitPrices()
    {
        while (true)
        {
            if (IABManager.instance.IABInitialized && IABManager.instance.Products.Count > 0)
            {
                package1PriceText.text = IABManager.instance.Products[(int)IABManager.ProductEnum.Package1].priceStr;
                package2PriceText.text = IABManager.instance.Products[(int)IABManager.ProductEnum.Package2].priceStr;
                package3PriceText.text = IABManager.instance.Products[(int)IABManager.ProductEnum.Package3].priceStr;
                package4PriceText.text = IABManager.instance.Products[(int)IABManager.ProductEnum.Package4].priceStr;
                package5PriceText.text = IABManager.instance.Products[(int)IABManager.ProductEnum.Package5].priceStr;
                package6PriceText.text = IABManager.instance.Products[(int)IABManager.ProductEnum.Package6].priceStr;
                // Ends the coroutine after a single successful fill; later price changes reach the
                // labels only through onPriceListLoaded.
                yield break;
            }
            yield return oneSecondDelay;
        }
    }

    /// <summary>
    /// Formats a number of seconds as hh:mm:ss into the free chest label.
    /// </summary>
    void DisplayTime(float timeToDisplay)
    {
        // Adds one second before flooring. For example, 3725.4 becomes 3726.4, which gives 1 hour,
        // then 126.4 gives 2 minutes and 6 seconds, so the label reads "01:02:06".
        timeToDisplay += 1;
        float hours = Mathf.FloorToInt(timeToDisplay / 3600);
        timeToDisplay = timeToDisplay % 3600;
        float minutes = Mathf.FloorToInt(timeToDisplay / 60);
        float seconds = Mathf.FloorToInt(timeToDisplay % 60);
        MasterCanvasUIManager.Instance.textFreeChestRemainingTime.text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    public void OnFreeChestButtonClick()
    {
        // Acts only when less than one second remains on the free chest timer; otherwise the click
        // does nothing.
        if (UIManager.Instance.freeChestTimeRemaining < 1)
        {
            ChestManager.Instance.FreeChest();
            // Stores the current UTC time as whole seconds since the Unix epoch, cast to int.
            PlayerPrefsManager.Instance.LastOpenFreeChestTimestamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            // Restarts the countdown from the full timeout and marks the timer as running.
            UIManager.Instance.freeChestTimeRemaining = PlayerPrefsManager.FreeChestTimeoutSec;
            UIManager.Instance.freeChestTimeIsRunning = true;
        }
    }

    /// <summary>
    /// Each chest button opens its info popup by name instead of opening a chest.
    /// </summary>
    public void OnBasicChestButtonClick()
    {
        UIPopupManager.ShowPopup(UIPopupManager.GetPopup("BasicChestInfoPopup"), false, true);
    }

    public void OnPowerChestButtonClick()
    {
        UIPopupManager.ShowPopup(UIPopupManager.GetPopup("PowerChestInfoPopup"), false, true);
    }

    public void OnUltraChestButtonClick()
    {
        UIPopupManager.ShowPopup(UIPopupManager.GetPopup("UltraChestInfoPopup"), false, true);
    }

    /// <summary>
    /// Called by IABManager after a completed purchase. Each regular package and its discounted
    /// twin grant the same gem amount; they differ only in which button the effect starts from.
    /// </summary>
    private void onSuccessfulPurchase(IABManager.ProductEnum product)
    {
        int gemAmount = 0;
        // Logs an assertion when the product is not a defined enum value.
        Debug.Assert(Enum.IsDefined(typeof(IABManager.ProductEnum), product), "Unhandled Enum Type");
        // Products with no case here, such as StarterPack, leave gemAmount at 0. No gems are added
        // here, but the calls after the switch still run with that 0.
        switch (product)
        {
            case IABManager.ProductEnum.Package1:
            case IABManager.ProductEnum.Package1Discounted:
                gemAmount = PlayerPrefsManager.DEFAULT_PACKAGE1_GEM_AMOUNT;
                GameManager.Instance.GemAmount += gemAmount;
                AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
                if (product == IABManager.ProductEnum.Package1)
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton1.transform);
                else
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton1Off.transform);
                break;

            case IABManager.ProductEnum.Package2:
            case IABManager.ProductEnum.Package2Discounted:
                gemAmount = PlayerPrefsManager.DEFAULT_PACKAGE2_GEM_AMOUNT;
                GameManager.Instance.GemAmount += gemAmount;
                AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
                if (product == IABManager.ProductEnum.Package2)
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton2.transform);
                else
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton2Off.transform);
                break;
            
            case IABManager.ProductEnum.Package3:
            case IABManager.ProductEnum.Package3Discounted:
                gemAmount = PlayerPrefsManager.DEFAULT_PACKAGE3_GEM_AMOUNT;
                GameManager.Instance.GemAmount += gemAmount;
                AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
                if (product == IABManager.ProductEnum.Package3)
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton3.transform);
                else
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton3Off.transform);
                break;
            

            case IABManager.ProductEnum.Package4:
            case IABManager.ProductEnum.Package4Discounted:
                gemAmount = PlayerPrefsManager.DEFAULT_PACKAGE4_GEM_AMOUNT;
                GameManager.Instance.GemAmount += gemAmount;
                AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
                if (product == IABManager.ProductEnum.Package4)
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton4.transform);
                else
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton4Off.transform);
                break;
            

            case IABManager.ProductEnum.Package5:
            case IABManager.ProductEnum.Package5Discounted:
                gemAmount = PlayerPrefsManager.DEFAULT_PACKAGE5_GEM_AMOUNT;
                GameManager.Instance.GemAmount += gemAmount;
                AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
                if (product == IABManager.ProductEnum.Package5)
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton5.transform);
                else
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton5Off.transform);
                break;
            

            case IABManager.ProductEnum.Package6:
            case IABManager.ProductEnum.Package6Discounted:
                gemAmount = PlayerPrefsManager.DEFAULT_PACKAGE6_GEM_AMOUNT;
                GameManager.Instance.GemAmount += gemAmount;
                AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
                if (product == IABManager.ProductEnum.Package6)
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton6.transform);
                else
                    MasterCanvasUIManager.Instance.SpawnGemEffect(gemButton6Off.transform);
                break;
            
        }

        // Runs for every product, regular ones included; the handling of the product is left to
        // MasterCanvasUIManager.
        MasterCanvasUIManager.Instance.DiscountedPackageBought(product);

        // The same source event goes to GameAnalytics, MetrixManager and AppsFlyerManager, with
        // "IAP" as the item type and the product name as the item id.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Gem", gemAmount, "IAP", product.ToString());
        MetrixManager.NewResourceEvent(GAResourceFlowType.Source, "Gem", gemAmount, "IAP", product.ToString());
        AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Source, "Gem", gemAmount, "IAP", product.ToString());
    }

    /// <summary>
    /// Writes the six labels from the priceList dictionary keyed by product. The polling coroutine
    /// writes the same labels, so whichever runs last decides the text shown.
    /// </summary>
    void onPriceListLoaded()
    {
        Debug.Log("We are in onPriceListLoded function");
        Debug.Log("Package 1 price in IABManager price list is: " + IABManager.instance.priceList[IABManager.ProductEnum.Package1]);
        package1PriceText.text = IABManager.instance.priceList[IABManager.ProductEnum.Package1];
        Debug.Log("package1PriceText is: " + package1PriceText.text);
        package2PriceText.text = IABManager.instance.priceList[IABManager.ProductEnum.Package2];
        package3PriceText.text = IABManager.instance.priceList[IABManager.ProductEnum.Package3];
        package4PriceText.text = IABManager.instance.priceList[IABManager.ProductEnum.Package4];
        package5PriceText.text = IABManager.instance.priceList[IABManager.ProductEnum.Package5];
        package6PriceText.text = IABManager.instance.priceList[IABManager.ProductEnum.Package6];
    }

    //used for checking internet connection. to see if the parameter action should be fired or not.
    IEnumerator CheckInternetConnection(Action<bool> action)
    {
        // Requests a fixed address; any request error reports false to the action, and success
        // reports true.
        UnityEngine.Networking.UnityWebRequest www = new UnityEngine.Networking.UnityWebRequest("http://google.com");
        yield return www.SendWebRequest();
        if (www.error != null)
        {

            action(false);
        }
        else
        {

            action(true);
        }
        // Disposed only after the callback returns, so if the action throws, disposal is skipped.
        www.Dispose();
    }

    /// <summary>
    /// Each package button starts a purchase of its product; gems are granted only in the callback,
    /// not here.
    /// </summary>
    public void PurchasePackage1()
    {
        IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package1);
    }

    public void PurchasePackage2()
    {
        IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package2);
    }

    public void PurchasePackage3()
    {
        IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package3);
    }

    public void PurchasePackage4()
    {
        IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package4);
    }

    public void PurchasePackage5()
    {
        IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package5);
    }

    public void PurchasePackage6()
    {
        IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package6);
    }

    public void PurchaseDiscountedPackage1()
    {
        // A discounted package can be bought only while its first-buy flag is unset; otherwise the
        // click does nothing.
        if (!PlayerPrefsManager.Instance.Package1FirstBuyIsDone)
        {
            IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package1Discounted);
        }
    }

    public void PurchaseDiscountedPackage2()
    {
        if (!PlayerPrefsManager.Instance.Package2FirstBuyIsDone)
        {
            IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package2Discounted);
        }
    }

    public void PurchaseDiscountedPackage3()
    {
        if (!PlayerPrefsManager.Instance.Package3FirstBuyIsDone)
        {
            IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package3Discounted);
        }
    }

    public void PurchaseDiscountedPackage4()
    {
        if (!PlayerPrefsManager.Instance.Package4FirstBuyIsDone)
        {
            IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package4Discounted);
        }
    }

    public void PurchaseDiscountedPackage5()
    {
        if (!PlayerPrefsManager.Instance.Package5FirstBuyIsDone)
        {
            IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package5Discounted);
        }
    }

    public void PurchaseDiscountedPackage6()
    {
        if (!PlayerPrefsManager.Instance.Package6FirstBuyIsDone)
        {
            IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.Package6Discounted);
        }
    }

    /// <summary>
    /// StarterPack has no case in onSuccessfulPurchase, so that callback grants it no gems.
    /// </summary>
    public void PurchaseStarterPack()
    {
        IABManager.instance.Purchase(onSuccessfulPurchase, IABManager.ProductEnum.StarterPack);
    }

    /// <summary>
    /// A general entry point for any product, with the same success callback as the fixed buttons.
    /// </summary>
    public void PurchasePackage(IABManager.ProductEnum packageName)
    {
        IABManager.instance.Purchase(onSuccessfulPurchase, packageName);
    }

    /// <summary>
    /// Exchanges 150 gems for 1000 coins, about 6.67 coins per gem. A balance of exactly 150 is
    /// enough and leaves 0.
    /// </summary>
    public void ConvertGemToCoin1()
    {
        // When the balance is short, only a localized notice is shown and nothing is deducted.
        if (GameManager.Instance.GemAmount < 150)
        {
            UIHelper.Notify(I2.Loc.ScriptLocalization.Not_enough_Gem, UIHelper.PopupMode.WithSlideUp);
        }
        else
        {
            // The gem sink and the coin source are each reported to all three analytics services
            // under the "GemToCoin" type.
            GameManager.Instance.GemAmount -= 150;
            GameManager.Instance.CoinAmount += 1000;
            AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
            MasterCanvasUIManager.Instance.SpawnCoinEffect(gem2Coin1Button.transform);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Gem", 150, "GemToCoin", "Package1");
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coin", 1000, "GemToCoin", "Package1");
            MetrixManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", 150, "GemToCoin", "Package1");
            MetrixManager.NewResourceEvent(GAResourceFlowType.Source, "Coin", 1000, "GemToCoin", "Package1");
            AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", 150, "GemToCoin", "Package1");
            AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Source, "Coin", 1000, "GemToCoin", "Package1");
        }
    }

    /// <summary>
    /// Exchanges 1300 gems for 10000 coins, about 7.69 coins per gem, with the same check and
    /// reporting as ConvertGemToCoin1.
    /// </summary>
    public void ConvertGemToCoin2()
    {
        if (GameManager.Instance.GemAmount < 1300)
        {
            UIHelper.Notify(I2.Loc.ScriptLocalization.Not_enough_Gem, UIHelper.PopupMode.WithSlideUp);
        }
        else
        {
            GameManager.Instance.GemAmount -= 1300;
            GameManager.Instance.CoinAmount += 10000;
            AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
            MasterCanvasUIManager.Instance.SpawnCoinEffect(gem2Coin2Button.transform);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Gem", 1300, "GemToCoin", "Package2");
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coin", 10000, "GemToCoin", "Package2");
            MetrixManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", 1300, "GemToCoin", "Package2");
            MetrixManager.NewResourceEvent(GAResourceFlowType.Source, "Coin", 10000, "GemToCoin", "Package2");
            AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", 1300, "GemToCoin", "Package2");
            AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Source, "Coin", 10000, "GemToCoin", "Package2");
        }
    }

    /// <summary>
    /// Exchanges 6000 gems for 50000 coins, about 8.33 coins per gem, the best rate of the three.
    /// </summary>
    public void ConvertGemToCoin3()
    {
        if (GameManager.Instance.GemAmount < 6000)
        {
            UIHelper.Notify(I2.Loc.ScriptLocalization.Not_enough_Gem, UIHelper.PopupMode.WithSlideUp);
        }
        else
        {
            GameManager.Instance.GemAmount -= 6000;
            GameManager.Instance.CoinAmount += 50000;
            AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
            MasterCanvasUIManager.Instance.SpawnCoinEffect(gem2Coin3Button.transform);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Gem", 6000, "GemToCoin", "Package3");
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coin", 50000, "GemToCoin", "Package3");
            MetrixManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", 6000, "GemToCoin", "Package3");
            MetrixManager.NewResourceEvent(GAResourceFlowType.Source, "Coin", 50000, "GemToCoin", "Package3");
            AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", 6000, "GemToCoin", "Package3");
            AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Source, "Coin", 50000, "GemToCoin", "Package3");
        }
    }

    /// <summary>
    /// When the shop view hides, the loot box section is switched back on.
    /// </summary>
    public void OnHideView()
    {
        MasterCanvasUIManager.Instance.shopLootBoxSection.gameObject.SetActive(true);
        // The special offer section follows the special offer icon: it is shown only if the icon
        // is active in the hierarchy.
        MasterCanvasUIManager.Instance.shopSpecialOfferSection.gameObject.SetActive(MasterCanvasUIManager.Instance.specialOfferIcon.gameObject.activeInHierarchy);
    }
}
