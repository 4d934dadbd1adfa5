/*
 * Boots to a saved level and checks the shop and the special offers. These are package prices from
 * StoreStandIn, purchases the store answers unpaid or paid (when AnswerPaid is set), gem-to-coin
 * trades, and each offer's start, countdown, expiry and saving across a restart. StarterPack is
 * the first entry of the offer list, which stays empty until billing is ready. AnswerPaid is
 * static and shared by tests that run one at a time, so the explicit Dispose clears it before the
 * base cleanup.
 */
using System;
using System.Linq;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop and the special offers from the start: store prices, purchases (unpaid, or paid by the test's own
/// call), gems to coins, the offers' countdown, purchase and saving.</summary>
public class ShopTests : Play, IDisposable
{
    static MasterCanvasUIManager Master { get { return MasterCanvasUIManager.Instance; } }

    void OpenShop()
    {
        Master.shopViewButton.Press();
        Run(0.1f);
    }

    /// <summary>
    /// Index 0 of the offer list, valid only after billing has seeded it.
    /// </summary>
    static SpecialOffer StarterPack { get { return SpecialOfferManager.Instance.specialOfferList[0]; } }

    /// <summary>
    /// Current timestamp in the same units as the offers' end times.
    /// </summary>
    static int Now { get { return UIHelper.GetCurrentTimestamp(); } }

    [Fact]
    public void OpeningTheShopShowsEachPackagesPriceFromTheStore()
    {
        StartAreaAt(21);
        OpenShop();
        // Each of the six packages shows the price the store reported. At level 21 no offer runs,
        // so the offer icon is hidden.
        for (int n = 1; n <= 6; n++) Assert.Contains("Package" + n + "Price: " + StoreStandIn.Prices["Package" + n], Commands.Screen());
        Assert.False(Master.specialOfferIcon.gameObject.activeSelf);
    }

    [Fact]
    public void BuyGemOpensTheShopOverPlayAndClosingItLetsTheLevelGoOn()
    {
        StartAreaAt(21);
        Commands.Call("UIManager.On2xEnergyClicked");
        Commands.Tap("BoosterPopup", 1);
        // With no gems the booster leads to a prompt whose button 0 opens the shop. Hiding the
        // remaining pop-up keeps play paused until the shop's close button resumes it.
        Commands.Tap("YesNoPopup", 0);
        Assert.True(UIView.IsViewVisible("General", "Shop"));
        UIPopup.VisiblePopups.Single().Hide();
        Assert.True(GameManager.Instance.IsPlayPaused);
        Commands.Press("ShopCloseButton");
        Assert.False(GameManager.Instance.IsPlayPaused);
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingAndLeavesTheDiscountedButtons()
    {
        StartAreaAt(21);
        OpenShop();
        Commands.Call("ShopManager.PurchasePackage1");
        Run(0.5f);
        Commands.Call("ShopManager.PurchaseDiscountedPackage4");
        Run(0.5f);
        // With AnswerPaid false the store answers unpaid: two unpaid log lines, no gems, and
        // discounted package 4's button still shown.
        Assert.Equal(2, Log.Count(l => l.Contains("unpaid")));
        Assert.Equal(0, GameManager.Instance.GemAmount);
        Assert.True(Master.discountedPackage4Button.activeSelf);
        Assert.False(Master.discountedPackage1Button.activeSelf);
    }

    [Fact]
    public void APaidPackageGivesItsGemsAndADiscountedPackageSellsOnceEvenAfterARestart()
    {
        // Set before boot and cleared again by the explicit Dispose.
        StoreStandIn.AnswerPaid = true;
        StartAreaAt(21);
        OpenShop();
        Commands.Call("ShopManager.PurchasePackage1");
        Run(0.5f);
        Assert.Equal(250, GameManager.Instance.GemAmount);

        Commands.Call("ShopManager.PurchaseDiscountedPackage4");
        Run(0.5f);
        Commands.Call("ShopManager.PurchaseDiscountedPackage4");
        Run(0.5f);
        // Package 1 adds 250 gems and discounted package 4 adds 2500, for 2750. The second
        // purchase of package 4 is neither paid nor granted, and its button is hidden.
        Assert.Equal(2750, GameManager.Instance.GemAmount);
        Assert.Single(Log, l => l.Contains("[Store] Purchase Package4Discounted paid"));
        Assert.False(Master.discountedPackage4Button.activeSelf);
        Quit();

        // At level 22 a paying player gets no offer.
        StartAreaAt(22);
        // After the restart the sold discount stays hidden, package 5's discount is shown and the
        // gems are kept.
        Assert.False(Master.discountedPackage4Button.activeSelf);
        Assert.True(Master.discountedPackage5Button.activeSelf);
        Assert.Equal(2750, GameManager.Instance.GemAmount);
        Assert.DoesNotContain(UIPopup.VisiblePopups, p => p.PopupName == "SpecialOfferPopup");
        Assert.False(Master.specialOfferIcon.gameObject.activeSelf);
    }

    [Fact]
    public void GemsTurnIntoCoinsOnlyWhenThereAreEnough()
    {
        StartAreaAt(21);
        OpenShop();
        GameManager.Instance.GemAmount = 200;
        Commands.Call("ShopManager.ConvertGemToCoin1");
        Assert.Equal(50, GameManager.Instance.GemAmount);
        Assert.Equal(1000, GameManager.Instance.CoinAmount);

        Commands.Call("ShopManager.ConvertGemToCoin1");
        Assert.Equal(50, GameManager.Instance.GemAmount);
        Assert.Equal(1000, GameManager.Instance.CoinAmount);
        Assert.Contains(I2.Loc.ScriptLocalization.Not_enough_Gem, Commands.Screen());
    }

    [Fact]
    public void AtLevel22TheAreaOfferStartsWithItsCountdownInThePopupAndTheShopAndSurvivesARestart()
    {
        StartAreaAt(22);
        // At level 22 the starter pack pop-up opens, showing the store's price.
        SpecialOfferPopup popup = UIPopup.VisiblePopups.Single(p => p.PopupName == "SpecialOfferPopup").GetComponent<SpecialOfferPopup>();
        Assert.Equal(SpecialOffer.SpecialOfferType.StarterPack, popup.specialOffer.OfferType);
        Assert.Equal(StoreStandIn.Prices["StarterPack"], popup.newPriceText.text);
        OpenShop();
        SpecialOfferPopup box = Master.shopSpecialOfferBody.GetComponentInChildren<SpecialOfferPopup>();
        Assert.True(box.gameObject.activeInHierarchy);
        // The shop's copy of the offer ticks, so its text changes within 2 s. The pop-up counts
        // down from just under 48 hours, reading 47:59.
        string shown = box.deadLineTimeText.text;
        Run(2);
        Assert.NotEqual(shown, box.deadLineTimeText.text);
        Assert.StartsWith("47:59:", popup.deadLineTimeText.text);
        Assert.True(Master.specialOfferIcon.gameObject.activeSelf);
        Quit();

        StartArea();
        Assert.True(StarterPack.Started);
        // After the restart the offer is still started with 172700 to 172800 s left, and its
        // pop-up and icon are back.
        Assert.InRange(StarterPack.GetRemainingTime(), 172700, 172800);
        Assert.Contains(UIPopup.VisiblePopups, p => p.PopupName == "SpecialOfferPopup");
        Assert.True(Master.specialOfferIcon.gameObject.activeSelf);
    }

    [Fact]
    public void WhenTheCountdownEndsTheOfferGoes()
    {
        StartAreaAt(22);
        // Puts the end two seconds from now and saves it so the next boot reads it.
        StarterPack.EndTimestamp = Now + 2;
        SpecialOfferManager.Instance.Save();
        Quit();

        StartArea();
        OpenShop();
        SpecialOfferPopup box = Master.shopSpecialOfferBody.GetComponentInChildren<SpecialOfferPopup>();
        // The real sleep takes the clock past the saved end time. The 4 s of frames then let the
        // shop hide the box, the icon and the whole offer section.
        System.Threading.Thread.Sleep(2100);
        Run(4);
        Assert.False(box.gameObject.activeInHierarchy);
        Assert.False(Master.specialOfferIcon.gameObject.activeSelf);
        Assert.False(Master.shopSpecialOfferSection.gameObject.activeSelf);
    }

    [Fact]
    public void APaidOfferGrantsItsItemsAndEnds()
    {
        StoreStandIn.AnswerPaid = true;
        StartAreaAt(22);
        int energy = GameManager.Instance.EnergyAmount;
        // Button 0 buys the offer: 360 gems, 2000 energy and a Power chest shown in the chest
        // view. The offer then ends, with 0 time remaining even after a restart.
        Commands.Tap("SpecialOfferPopup", 0);
        Run(1.5f);
        Assert.Equal(360, GameManager.Instance.GemAmount);
        Assert.Equal(energy + 2000, GameManager.Instance.EnergyAmount);
        Assert.True(UIView.IsViewVisible("General", "ChestOpen"));
        Assert.Equal(Chest.ChestType.Power, PlayerPrefsManager.Instance.CurrentChestType);
        Assert.DoesNotContain(UIPopup.VisiblePopups, p => p.PopupName == "SpecialOfferPopup");
        Assert.False(Master.specialOfferIcon.gameObject.activeSelf);
        Quit();

        StartArea();
        Assert.Equal(0, StarterPack.GetRemainingTime());
        Assert.DoesNotContain(UIPopup.VisiblePopups, p => p.PopupName == "SpecialOfferPopup");
    }

    [Fact]
    public void TheIconCountsDownTheOfferWithTheLowestTimeLeft()
    {
        StartAreaAt(22);
        StarterPack.EndTimestamp = Now + 5000;
        SpecialOfferManager.Instance.specialOfferList[1].EndTimestamp = Now + 1000;
        SpecialOfferManager.Instance.specialOfferList[2].EndTimestamp = Now - 50;
        // The end times are 5000, 1000 and -50 s from now. The expired one is skipped, so the
        // lowest is 1000, or 999 if a second has ticked.
        Assert.InRange(SpecialOfferManager.Instance.GetSpecialOfferWithLowestTime(), 999, 1000);
        SpecialOfferManager.Instance.Save();
        Quit();

        StartArea();
        Run(1);
        // After the restart and 1 s about 999 s remain, which is 16 min 39 s, so the timer reads
        // 00:16.
        Assert.StartsWith("00:16:", Master.specialOfferTimer.text);
    }

    [Fact]
    public void TheOffersAreSeededOnceBillingIsReady()
    {
        Start();
        // The area is built before billing's first answer (IABManager connects on its first frame), as on a slow store.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Area1");
        Assert.False(IABManager.instance.IABInitialized);
        Assert.Empty(SpecialOfferManager.Instance.specialOfferList);
        RunUntil(() => IABManager.instance.IABInitialized, 5);
        // Once billing is initialized, 8 offers are seeded, each taking its discounted price from
        // the store's answer.
        Assert.Equal(8, SpecialOfferManager.Instance.specialOfferList.Count);
        Assert.Equal(StoreStandIn.Prices["StarterPack"], StarterPack.DiscountedPrice);
        Assert.Equal(StoreStandIn.Prices["skip2"], SpecialOfferManager.Instance.specialOfferList[1].DiscountedPrice);
    }

    /// <summary>
    /// Explicit reimplementation of IDisposable, so this runs in place of the base Dispose when a
    /// test ends. It clears the static paid flag and then calls the base cleanup.
    /// </summary>
    void IDisposable.Dispose()
    {
        StoreStandIn.AnswerPaid = false;
        Dispose();
    }
}
