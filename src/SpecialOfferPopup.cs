/*
 * Shows one SpecialOffer in a popup: fills title, prices, discount ticket and three item boxes,
 * counts down the offer's remaining time once a second, and on purchase grants the bundle's items
 * and ends the offer. InitSpecialOfferPopup must run before a purchase, since PurchaseOffer uses
 * buyPackageIndex and the purchase callback reads specialOffer. Enabling the object recomputes the
 * remaining time from the offer and starts the countdown coroutine, and disabling stops it. After
 * a successful purchase the offer's EndTimestamp is cleared and the manager's list is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using Doozy.Engine.UI;
using RTLTMPro;
using I2.Loc;
public class SpecialOfferPopup : MonoBehaviour
{
    public RTLTextMeshPro deadLineTimeText;
    public RTLTextMeshPro box1ValueText;
    public RTLTextMeshPro box2ValueText;
    public RTLTextMeshPro box3ValueText;

    public RTLTextMeshPro oldPriceText;
    public RTLTextMeshPro newPriceText;
    public RTLTextMeshPro ticketTitleText;

    public Image box1Icon;
    public Image box2Icon;
    public Image box3Icon;
    public Image ticketImage;

    public ParticleSystem VFX;

    /// <summary>
    /// Seconds shown by the countdown; decremented locally each tick and resynced from the offer on
    /// every enable.
    /// </summary>
    [HideInInspector]
    public int timeRemaining;

    [HideInInspector]
    public int buyPackageIndex;

    public RTLTextMeshPro offerTitle;

    [HideInInspector]
    public SpecialOffer specialOffer;

    /// <summary>
    /// Handle kept so OnDisable can stop the running countdown.
    /// </summary>
    private Coroutine mainCoroutine;
    /// <summary>
    /// Null when the object has no UIPopup, which decides whether the countdown deactivates the
    /// object when it ends.
    /// </summary>
    private UIPopup thisPopup;

    void Awake()
    {
        thisPopup = GetComponent<UIPopup>();
    }

    /// <summary>
    /// With no offer assigned yet, the countdown starts from the current timeRemaining (0 for a
    /// fresh component), so it shows 0 and ends about one second later.
    /// </summary>
    private void OnEnable()
    {
        if (specialOffer != null)
        {
            timeRemaining = specialOffer.GetRemainingTime();
        }
        StartTimer();
    }

    public void InitAfterShow()
    {
        if (VFX)
        {
            VFX.Play();
        }
    }

    /// <summary>
    /// NewArea titles append the area number, so area 3 gives the localized offer and area words
    /// followed by 3; Evental uses the offer's own Title.
    /// </summary>
    public void InitSpecialOfferPopup(SpecialOffer specialOffer)
    {
        this.specialOffer = specialOffer;

        switch (specialOffer.OfferType)
        {
            case SpecialOffer.SpecialOfferType.StarterPack:
                offerTitle.text = I2.Loc.ScriptLocalization.Awesome_Offer;
                break;
            case SpecialOffer.SpecialOfferType.NewArea:
                offerTitle.text = I2.Loc.ScriptLocalization.Awesome_Offer+" "+ 
                    I2.Loc.ScriptLocalization.Area+" "+specialOffer.AreaNumber;
                break;
            case SpecialOffer.SpecialOfferType.Evental:
                offerTitle.text = specialOffer.Title;
                break;
        }

        // Built from DiscountPercent even when the ticket is hidden below; 50 gives "50% "
        // followed by the localized price-off text.
        ticketTitleText.text = specialOffer.DiscountPercent + "% "+ I2.Loc.ScriptLocalization.Price_off;

        // Also set in OnEnable; whichever runs later wins, so calling this while the object is
        // active refreshes the running countdown's value.
        timeRemaining = specialOffer.GetRemainingTime();

        oldPriceText.text = specialOffer.OriginalPrice;
        newPriceText.text = specialOffer.DiscountedPrice;


        buyPackageIndex = specialOffer.BuyPackageIndex;

        // The old price and ticket appear only when ShowOldPrice or ShowDiscoundTicket is true.
        oldPriceText.gameObject.SetActive(specialOffer.ShowOldPrice);
        ticketImage.gameObject.SetActive(specialOffer.ShowDiscoundTicket);

        // Items and ItemsCount must each hold at least three entries, indexed 0 to 2 here. For
        // Chest, the count picks the tier: 1 basic, 2 power, 3 ultra; any other count leaves the
        // box's previous sprite and text.
        switch (specialOffer.Items[0])
        {
            case SpecialOffer.SpecialOfferItemType.Gem:
                box1Icon.sprite = UIManager.Instance.gemPackSprite;
                box1ValueText.text = "x" + specialOffer.ItemsCount[0];
                break;
            // Box 1 passes Coin and Energy counts through NumberToDisplayText, while boxes 2 and 3
            // print raw counts for every type.
            case SpecialOffer.SpecialOfferItemType.Coin:
                box1Icon.sprite = UIManager.Instance.coinSprite;
                box1ValueText.text = "x" + GameManager.Instance.NumberToDisplayText(specialOffer.ItemsCount[0]);
                break;
            case SpecialOffer.SpecialOfferItemType.Energy:
                box1Icon.sprite = UIManager.Instance.energySpecialOfferSprite;
                box1ValueText.text = "x" + GameManager.Instance.NumberToDisplayText(specialOffer.ItemsCount[0]);
                break;
            case SpecialOffer.SpecialOfferItemType.Chest:
                switch (specialOffer.ItemsCount[0])
                {
                    case 1:
                        box1Icon.sprite = UIManager.Instance.basicChestSprite;
                        box1ValueText.text = I2.Loc.ScriptLocalization.Basic_Chest;
                        break;
                    case 2:
                        box1Icon.sprite = UIManager.Instance.powerChestSprite;
                        box1ValueText.text = I2.Loc.ScriptLocalization.Power_Chest;
                        break;
                    case 3:
                        box1Icon.sprite = UIManager.Instance.ultraChestSprite;
                        box1ValueText.text = I2.Loc.ScriptLocalization.Ultra_Chest;
                        break;
                }
                break;
        }

        // Same type-to-sprite mapping as box 1, for the second item.
        switch (specialOffer.Items[1])
        {
            case SpecialOffer.SpecialOfferItemType.Gem:
                box2Icon.sprite = UIManager.Instance.gemPackSprite;
                box2ValueText.text = "x" + specialOffer.ItemsCount[1];
                break;

            case SpecialOffer.SpecialOfferItemType.Coin:
                box2Icon.sprite = UIManager.Instance.coinSprite;
                box2ValueText.text = "x" + specialOffer.ItemsCount[1];
                break;

            case SpecialOffer.SpecialOfferItemType.Energy:
                box2Icon.sprite = UIManager.Instance.energySpecialOfferSprite;
                box2ValueText.text = "x" + specialOffer.ItemsCount[1];
                break;

            case SpecialOffer.SpecialOfferItemType.Chest:
                switch (specialOffer.ItemsCount[1])
                {
                    case 1:
                        box2Icon.sprite = UIManager.Instance.basicChestSprite;
                        box2ValueText.text = I2.Loc.ScriptLocalization.Basic_Chest;
                        break;
                    case 2:
                        box2Icon.sprite = UIManager.Instance.powerChestSprite;
                        box2ValueText.text = I2.Loc.ScriptLocalization.Power_Chest;
                        break;
                    case 3:
                        box2Icon.sprite = UIManager.Instance.ultraChestSprite;
                        box2ValueText.text = I2.Loc.ScriptLocalization.Ultra_Chest;
                        break;
                }
                break;

        }

        switch (specialOffer.Items[2])
        {
            case SpecialOffer.SpecialOfferItemType.Gem:
                box3Icon.sprite = UIManager.Instance.gemPackSprite;
                box3ValueText.text = "x" + specialOffer.ItemsCount[2];
                break;
            case SpecialOffer.SpecialOfferItemType.Coin:
                box3Icon.sprite = UIManager.Instance.coinSprite;
                box3ValueText.text = "x" + specialOffer.ItemsCount[2];
                break;
            case SpecialOffer.SpecialOfferItemType.Energy:
                box3Icon.sprite = UIManager.Instance.energySpecialOfferSprite;
                box3ValueText.text = "x" + specialOffer.ItemsCount[2];
                break;
            case SpecialOffer.SpecialOfferItemType.Chest:
                switch (specialOffer.ItemsCount[2])
                {
                    case 1:
                        box3Icon.sprite = UIManager.Instance.basicChestSprite;
                        box3ValueText.text = I2.Loc.ScriptLocalization.Basic_Chest;
                        break;
                    case 2:
                        box3Icon.sprite = UIManager.Instance.powerChestSprite;
                        box3ValueText.text = I2.Loc.ScriptLocalization.Power_Chest;
                        break;
                    case 3:
                        box3Icon.sprite = UIManager.Instance.ultraChestSprite;
                        box3ValueText.text = I2.Loc.ScriptLocalization.Ultra_Chest;
                        break;
                }
                break;

        }

    }

    /// <summary>
    /// Stops the countdown; OnEnable starts a new one with a recomputed time.
    /// </summary>
    void OnDisable()
    {
        if (mainCoroutine != null)
        {
            StopCoroutine(mainCoroutine);
        }
    }

    public void StartTimer()
    {
        mainCoroutine = StartCoroutine(_StartTimer());
    }

    /// <summary>
    /// Ticks once per second: shows timeRemaining, then decrements. Starting from 2 it shows 2, 1
    /// and 0, then breaks once the value reaches -1, about three seconds in.
    /// </summary>
    IEnumerator _StartTimer()
    {
        // One cached WaitForSeconds is reused every iteration instead of allocating one per tick.
        WaitForSeconds oneSecWait = new WaitForSeconds(1);

        while (true)
        {
            if (timeRemaining < 0)
            {
                break;
            }
            deadLineTimeText.text = UIManager.Instance.GetTimeString(timeRemaining);
            timeRemaining--;

            yield return oneSecWait;

        }
        // Objects managed by UIPopup are left active here; only an object without that component
        // deactivates itself when the time runs out.
        if (!thisPopup)
        {
            gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Purchase callback. Unity's Destroy is deferred to the end of the frame, so the grants below
    /// still run after it. Items[i] pairs with ItemsCount[i] through the running index.
    /// </summary>
    void onSuccessfulPurchase(IABManager.ProductEnum product)
    {
        Destroy(gameObject);
        int index = 0;
        foreach (var item in specialOffer.Items)
        {
            switch (item)
            {
                case SpecialOffer.SpecialOfferItemType.Gem:
                    GameManager.Instance.AddGem(specialOffer.ItemsCount[index], "IAB", "SpecialOffer");
                    break;
                case SpecialOffer.SpecialOfferItemType.Coin:
                    GameManager.Instance.AddCoin(specialOffer.ItemsCount[index], "IAB", "SpecialOffer");
                    break;
                case SpecialOffer.SpecialOfferItemType.Chest:
                    // The count selects a tier, so ItemsCount 2 opens one PowerChest rather than
                    // granting two chests; counts outside 1 to 3 grant nothing.
                    switch (specialOffer.ItemsCount[index])
                    {
                        case 1:

                            ChestManager.Instance.BasicChest(true);
                            break;
                        case 2:

                            ChestManager.Instance.PowerChest(true);

                            break;
                        case 3:

                            ChestManager.Instance.UltraChest(true);
                            break;
                    }

                    break;
                case SpecialOffer.SpecialOfferItemType.Energy:
                    GameManager.Instance.AddEnergy(specialOffer.ItemsCount[index], "IAB", "SpecialOffer");
                    break;
            }
            index++;
        }

        // Zero makes GetRemainingTime return 0, so the offer drops out of
        // SpecialOfferManager.GetSpecialOfferWithLowestTime.
        specialOffer.EndTimestamp = 0;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StarterPack:Bought", specialOffer.ID);

        UIManager.Instance.SpecialOfferBought();

        // Save writes the manager's list; the cleared timestamp is stored only if specialOffer is
        // the same object held in that list.
        SpecialOfferManager.Instance.Save();

    }

    /// <summary>
    /// Casts the stored index back to a ProductEnum and passes onSuccessfulPurchase to
    /// IABManager.Purchase as the callback.
    /// </summary>
    public void PurchaseOffer()
    {
        IABManager.instance.Purchase(onSuccessfulPurchase, (IABManager.ProductEnum)buyPackageIndex);
    }

}
