/*
 * Serializable record describing one purchasable offer bundle, with parallel item and count
 * arrays, pricing strings and timing fields; GetRemainingTime compares EndTimestamp against the
 * current Unix time in seconds.
 */
using UnityEngine;

[System.Serializable]
public class SpecialOffer
{

    public enum SpecialOfferType
    {
        StarterPack, NewArea, Evental
    }

    public enum SpecialOfferItemType
    {
        Gem, Coin, Chest, Energy
    }

    public int ID;

    public int AreaNumber;

    public string Title;

    public SpecialOfferItemType[] Items;

    public int[] ItemsCount;

    public string[] ItemsIconsURL;

    public bool IsOnlineAsset;

    public string OriginalPrice;

    public string DiscountedPrice;

    public int DiscountPercent;

    public int BuyPackageIndex;

    public int ActiveDuration;

    // Next offer after " NextOfferInterval " min
    public int NextOfferInterval;

    public bool IsRunning;

    //Time To End
    public int EndTimestamp;

    public bool Started;

    public bool ShowDiscoundTicket;
    public bool ShowOldPrice;


    public SpecialOfferType OfferType;

    /// <summary>
    /// Returns whole seconds left, clamped at 0, so an unstarted offer with EndTimestamp 0 reports
    /// 0; an EndTimestamp set 90 seconds ahead returns 90.
    /// </summary>
    public int GetRemainingTime()
    {
        int timestamp = (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;

        if (EndTimestamp - timestamp <= 0)
        {
            return 0;
        }

        return EndTimestamp - timestamp;
    }
}
