/*
 * Keeps the persisted list of special offers, loading it through Easy Save (ES3) under the key
 * "SpecialOffers" and seeding a default set of eight offers when storage is empty. Load runs on
 * the IAB initialized event subscribed in Awake and again whenever Init is called, because default
 * prices come from the store product list and can only be filled once IAB reports initialized.
 * Offers are changed in place in specialOfferList and written back by calling Save.
 * GetSpecialOfferWithLowestTime and IsOneSpecialOfferActive read the same list to report timer and
 * running state.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialOfferManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference; the first instance to wake keeps it, and later instances leave it
    /// unchanged but still subscribe their own Load to the IAB event.
    /// </summary>
    public static SpecialOfferManager Instance;

    /// <summary>
    /// Replaced wholesale by Load, so a reference held elsewhere to an earlier list object stops
    /// reflecting what Save writes.
    /// </summary>
    [HideInInspector]
    public List<SpecialOffer> specialOfferList = new List<SpecialOffer>();

    /// <summary>
    /// Requires IABManager.instance to be assigned before this Awake runs; subscribing lets Load
    /// rerun once purchases are initialized and product prices are known.
    /// </summary>
    void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }

        IABManager.instance.IABInitializedEvent += Load;
    }

    /// <summary>
    /// Detaches the handler so a disabled manager no longer reloads on the event; re-enabling does
    /// not reattach it, since subscription happens only in Awake.
    /// </summary>
    private void OnDisable()
    {
        IABManager.instance.IABInitializedEvent -= Load;
    }

    void Start()
    {
    }

    /// <summary>
    /// Public entry point that reruns Load, discarding the in-memory list in favor of the stored
    /// one or freshly seeded defaults.
    /// </summary>
    public void Init()
    {
        Load();
    }

    /// <summary>
    /// True as soon as any offer has IsRunning set; an empty list returns false. This class only
    /// ever initializes the flag to false, and it is not derived from the timestamp.
    /// </summary>
    public bool IsOneSpecialOfferActive()
    {
        foreach (var offer in specialOfferList)
        {
            if (offer.IsRunning)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Returns the smallest positive remaining time in seconds across all offers, or 0 when none
    /// has time left. Remaining times 0, 300 and 120 give 120, while all zeros give 0, because
    /// expired or unstarted offers report 0 and are skipped.
    /// </summary>
    public int GetSpecialOfferWithLowestTime()
    {
        // minSeconds starts at int.MaxValue so the first positive time always replaces it; found
        // separates "no candidate" from a real value.
        int minSeconds = int.MaxValue;
        int timeLeft;
        bool found = false;
        // Logging only; a null list is not returned early but makes the foreach below throw, which
        // the catch turns into a result of 0.
        if (specialOfferList != null)
        {
            Debug.Log("GetSpecialOfferWithLowestTime: specialOfferListCount: " + specialOfferList.Count);
        }
        // Any exception during iteration, including a null list or a null element, is logged and
        // the method falls through with whatever minimum was found so far.
        try
        {
            foreach (var offer in specialOfferList)
            {
                timeLeft = offer.GetRemainingTime();
                // Strict less-than keeps the first offer on ties; only the value is returned, not
                // which offer it came from.
                if (timeLeft > 0 && timeLeft < minSeconds)
                {
                    minSeconds = timeLeft;
                    found = true;
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("[GetSpecialOfferWithLowestTime()] [MSG]=> " + ex.Message + " [Source]=>" + ex.Source + "[Trace]=>" + ex.StackTrace);
        }

        if (!found)
        {
            return 0;
        }

        return minSeconds;
    }

    /// <summary>
    /// Writes the entire current list under "SpecialOffers", overwriting the stored list; offers
    /// edited in place reach storage only through this call.
    /// </summary>
    public void Save()
    {
        ES3.Save("SpecialOffers", specialOfferList);
    }

    /// <summary>
    /// Order matters: read storage, normalize to a non-null list, wipe on first run, then seed
    /// defaults only if the list is still empty and IAB prices are available.
    /// </summary>
    void Load()
    {
        // A missing key yields null rather than loading, and the next check replaces null with an
        // empty list.
        specialOfferList = ES3.KeyExists("SpecialOffers") ? ES3.Load<List<SpecialOffer>>("SpecialOffers") : null;

        // Guarantees a non-null list for the first-run wipe and the emptiness check below.
        if (specialOfferList == null)
        {
            specialOfferList = new List<SpecialOffer>();
        }

        // On a first run any stored offers are discarded and the empty list is saved, so seeding
        // below starts from fresh defaults with no timers.
        if (GameManager.Instance.FirstRun && specialOfferList != null)
        {
            specialOfferList.Clear();
            Save();
        }

        // Seeding happens only when nothing is stored; a non-empty stored list is kept as is, so
        // changes to the defaults below do not reach players who already have saved offers.
        if (specialOfferList == null || specialOfferList.Count == 0)
        {
            // Defaults read store prices from IABManager.instance.Products, so without
            // initialization the list stays empty and unsaved; the IAB initialized event
            // subscribed in Awake calls Load again later.
            if (IABManager.instance.IABInitialized)
            {
                Debug.Log("specialOfferList FirstRun: " + GameManager.Instance.FirstRun);
                // Eight default offers: one StarterPack for area 1, then NewArea offers for areas
                // 2 to 8. Items and ItemsCount are parallel arrays, and for a Chest entry the
                // count selects the chest tier (1 basic, 2 power, 3 ultra, as read by
                // SpecialOfferPopup) rather than a quantity, so {360, 2, 2000} means 360 gems, a
                // power chest and 2000 energy. BuyPackageIndex stores a ProductEnum as an int,
                // which SpecialOfferPopup.PurchaseOffer casts back.
                specialOfferList = new List<SpecialOffer>
            {
                new SpecialOffer {
                    // Only the StarterPack carries a 50 percent discount and picks OriginalPrice
                    // by market name; the NewArea offers use "0" and 0 percent, and all eight keep
                    // ShowOldPrice and ShowDiscoundTicket false, so the popup hides both.
                    ID =1,
                    OfferType = SpecialOffer.SpecialOfferType.StarterPack,
                    AreaNumber = 1,
                    Title = "", // Starter Pack
                    Items = new SpecialOffer.SpecialOfferItemType[3] {SpecialOffer.SpecialOfferItemType.Gem,
                                                                      SpecialOffer.SpecialOfferItemType.Chest,
                                                                      SpecialOffer.SpecialOfferItemType.Energy },

                    ItemsCount = new int[3] { 360, 2, 2000},
                    ItemsIconsURL = new string[0] ,
                    IsOnlineAsset = false,
                    OriginalPrice = PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Test? "$10":"16850",
                    DiscountedPrice = IABManager.instance.Products[(int)IABManager.ProductEnum.StarterPack].priceStr,
                    DiscountPercent = 50,
                    BuyPackageIndex = (int)IABManager.ProductEnum.StarterPack,
                    ActiveDuration = 172800, //48  hours
                    NextOfferInterval = 0,
                    IsRunning = false,
                    EndTimestamp = 0,
                    Started = false,
                    ShowDiscoundTicket = false,
                    ShowOldPrice = false
                },

                new SpecialOffer {
                    ID =2,
                    OfferType = SpecialOffer.SpecialOfferType.NewArea,
                    AreaNumber = 2,
                    Title = "", //New Area 2
                    Items = new SpecialOffer.SpecialOfferItemType[3] {SpecialOffer.SpecialOfferItemType.Gem,
                                                                      SpecialOffer.SpecialOfferItemType.Chest,
                                                                      SpecialOffer.SpecialOfferItemType.Energy },

                    ItemsCount = new int[3] { 2000, 3, 5000},
                    ItemsIconsURL = new string[0] ,
                    IsOnlineAsset = false,
                    OriginalPrice = "0",
                    DiscountedPrice = IABManager.instance.Products[(int)IABManager.ProductEnum.skip2].priceStr,
                    DiscountPercent = 0,
                    BuyPackageIndex = (int)IABManager.ProductEnum.skip2,
                    ActiveDuration = 172800, //48 hours
                    NextOfferInterval = 0,
                    IsRunning = false,
                    EndTimestamp = 0,
                    Started = false,
                    ShowDiscoundTicket = false,
                    ShowOldPrice = false
                },
                new SpecialOffer {
                    ID =3,
                    OfferType = SpecialOffer.SpecialOfferType.NewArea,
                    AreaNumber = 3,
                    Title = "", // New Area 3
                    Items = new SpecialOffer.SpecialOfferItemType[3] {SpecialOffer.SpecialOfferItemType.Gem,
                                                                      SpecialOffer.SpecialOfferItemType.Chest,
                                                                      SpecialOffer.SpecialOfferItemType.Energy },

                    ItemsCount = new int[3] { 6500, 3, 12000},
                    ItemsIconsURL = new string[0] ,
                    IsOnlineAsset = false,
                    OriginalPrice = "0",
                    DiscountedPrice = IABManager.instance.Products[(int)IABManager.ProductEnum.skip3].priceStr,
                    DiscountPercent = 0,
                    BuyPackageIndex = (int)IABManager.ProductEnum.skip3,
                    ActiveDuration = 172800, //48 hours
                    NextOfferInterval = 0,
                    IsRunning = false,
                    EndTimestamp = 0,
                    Started = false,
                    ShowDiscoundTicket = false,
                    ShowOldPrice = false
                },
                new SpecialOffer {
                    ID =4,
                    OfferType = SpecialOffer.SpecialOfferType.NewArea,
                    AreaNumber = 4,
                    Title = "", // New Area 4
                     Items = new SpecialOffer.SpecialOfferItemType[3] {SpecialOffer.SpecialOfferItemType.Gem,
                                                                      SpecialOffer.SpecialOfferItemType.Chest,
                                                                      SpecialOffer.SpecialOfferItemType.Energy },

                    ItemsCount = new int[3] { 2100, 3, 15000},
                    ItemsIconsURL = new string[0] ,
                    IsOnlineAsset = false,
                    OriginalPrice = "0",
                    DiscountedPrice = IABManager.instance.Products[(int)IABManager.ProductEnum.skip2].priceStr,
                    DiscountPercent = 0,
                    BuyPackageIndex = (int)IABManager.ProductEnum.skip2,
                    ActiveDuration = 172800, //48 hours
                    NextOfferInterval = 0,
                    IsRunning = false,
                    EndTimestamp = 0,
                    Started = false,
                    ShowDiscoundTicket = false,
                    ShowOldPrice = false
                },
                new SpecialOffer {
                    ID =5,
                    OfferType = SpecialOffer.SpecialOfferType.NewArea,
                    AreaNumber = 5,
                    Title = "", // New Area 5
                     Items = new SpecialOffer.SpecialOfferItemType[3] {SpecialOffer.SpecialOfferItemType.Gem,
                                                                      SpecialOffer.SpecialOfferItemType.Chest,
                                                                      SpecialOffer.SpecialOfferItemType.Energy },

                    ItemsCount = new int[3] { 15000, 3, 30000},
                    ItemsIconsURL = new string[0] ,
                    IsOnlineAsset = false,
                    OriginalPrice = "0",
                    DiscountedPrice = IABManager.instance.Products[(int)IABManager.ProductEnum.skip4].priceStr,
                    DiscountPercent = 0,
                    BuyPackageIndex = (int)IABManager.ProductEnum.skip4,
                    ActiveDuration = 172800, //48 hours
                    NextOfferInterval = 0,
                    IsRunning = false,
                    EndTimestamp = 0,
                    Started = false,
                    ShowDiscoundTicket = false,
                    ShowOldPrice = false
                },
                new SpecialOffer {
                    ID =6,
                    OfferType = SpecialOffer.SpecialOfferType.NewArea,
                    AreaNumber = 6,
                    Title = "", // New Area 6
                     Items = new SpecialOffer.SpecialOfferItemType[3] {SpecialOffer.SpecialOfferItemType.Gem,
                                                                      SpecialOffer.SpecialOfferItemType.Chest,
                                                                      SpecialOffer.SpecialOfferItemType.Energy },

                    ItemsCount = new int[3] { 6500, 3, 100000},
                    ItemsIconsURL = new string[0] ,
                    IsOnlineAsset = false,
                    OriginalPrice = "0",
                    DiscountedPrice = IABManager.instance.Products[(int)IABManager.ProductEnum.skip3].priceStr,
                    DiscountPercent = 0,
                    BuyPackageIndex = (int)IABManager.ProductEnum.skip3,
                    ActiveDuration = 172800, //48 hours
                    NextOfferInterval = 0,
                    IsRunning = false,
                    EndTimestamp = 0,
                    Started = false,
                    ShowDiscoundTicket = false,
                    ShowOldPrice = false
                },
                new SpecialOffer {
                    ID =7,
                    OfferType = SpecialOffer.SpecialOfferType.NewArea,
                    AreaNumber = 7,
                    Title = "", // New Area 7
                     Items = new SpecialOffer.SpecialOfferItemType[3] {SpecialOffer.SpecialOfferItemType.Gem,
                                                                      SpecialOffer.SpecialOfferItemType.Chest,
                                                                      SpecialOffer.SpecialOfferItemType.Energy },

                    ItemsCount = new int[3] { 2500, 2, 100000},
                    ItemsIconsURL = new string[0] ,
                    IsOnlineAsset = false,
                    OriginalPrice = "0",
                    DiscountedPrice = IABManager.instance.Products[(int)IABManager.ProductEnum.skip2].priceStr,
                    DiscountPercent = 0,
                    BuyPackageIndex = (int)IABManager.ProductEnum.skip2,
                    ActiveDuration = 172800, //48 hours
                    NextOfferInterval = 0,
                    IsRunning = false,
                    EndTimestamp = 0,
                    Started = false,
                    ShowDiscoundTicket = false,
                    ShowOldPrice = false
                },
                new SpecialOffer {
                    ID =8,
                    OfferType = SpecialOffer.SpecialOfferType.NewArea,
                    AreaNumber = 8,
                    Title = "", // New Area 8
                    Items = new SpecialOffer.SpecialOfferItemType[3] {SpecialOffer.SpecialOfferItemType.Gem,
                                                                      SpecialOffer.SpecialOfferItemType.Chest,
                                                                      SpecialOffer.SpecialOfferItemType.Energy },

                    ItemsCount = new int[3] { 6500, 3, 100000},
                    ItemsIconsURL = new string[0] ,
                    IsOnlineAsset = false,
                    OriginalPrice = "0",
                    DiscountedPrice = IABManager.instance.Products[(int)IABManager.ProductEnum.skip3].priceStr,
                    DiscountPercent = 0,
                    BuyPackageIndex = (int)IABManager.ProductEnum.skip3,
                    ActiveDuration = 172800, //48 hours
                    NextOfferInterval = 0,
                    IsRunning = false,
                    EndTimestamp = 0,
                    Started = false,
                    ShowDiscoundTicket = false,
                    ShowOldPrice = false
                }
            };

                // Persisting the seeded list means later Loads find a non-empty list and skip
                // seeding until a first run wipes it.
                Save();
            }
        }
    }
}
