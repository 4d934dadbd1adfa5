using System;
using System.Collections.Generic;
using Doozy.Engine.UI;
using UnityEngine;

/// <summary>
/// Gives chests and opens them. A chest given or bought waits in the chest view until the player
/// opens it; a free, boss or gem chest is also kept in the prefs as the active chest, so it is
/// offered again after a restart. Opening builds the Chest, which grants its rewards; the cards
/// received are unlocked and saved, then revealed one by one as card pop-ups, which CardPopup moves
/// to the result grid before the result is shown and the chest is claimed.
/// </summary>
public class ChestManager : MonoBehaviour
{
    public static ChestManager Instance;

    /// <summary>
    /// True from the opening of a chest until it is claimed: CardPopup then moves each hidden card
    /// to the result grid.
    /// </summary>
    [HideInInspector]
    public bool shouldCheckOnHidePopup;

    /// <summary>
    /// The pop-up each revealed card is shown in; its "Container" child holds the card.
    /// </summary>
    private const string CardPopupName = "CardPopup";
    /// <summary>
    /// The area whose start gives the chest that brings the break towers.
    /// </summary>
    private const int AreaStartChestArea = 6;

    /// <summary>
    /// A chest waiting to be opened: how it is built, and its type when it is kept in the prefs.
    /// </summary>
    private class PendingChest
    {
        public Func<Chest> build;
        public Chest.ChestType? savedType;
    }

    private readonly Queue<PendingChest> pendingChests = new Queue<PendingChest>();
    private readonly List<UIPopup> cardPopups = new List<UIPopup>();
    /// <summary>
    /// True while a chest is in the chest view, from its offer until it is claimed.
    /// </summary>
    private bool chestViewBusy;
    private bool areaStartChestGiven;

    void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Offers again the active chest that was not opened before the game closed.
    /// </summary>
    public void Init()
    {
        shouldCheckOnHidePopup = false;
        chestViewBusy = false;
        pendingChests.Clear();
        if (PlayerPrefsManager.Instance.HasActiveChest)
        {
            Chest.ChestType chestType = PlayerPrefsManager.Instance.CurrentChestType;
            // A boss chest was given for the boss level passed, the one before the current level.
            int bossLevelNumber = GameManager.Instance.CurrentLevelNumber - 1;
            GiveChest(() => chestType == Chest.ChestType.Boss ? BuildBossChest(bossLevelNumber) : BuildChest(chestType), chestType);
        }
    }

    /// <summary>
    /// The free chest; the shop checks and restarts its 4-hour timer, and its button gives way to
    /// the countdown until the timer ends.
    /// </summary>
    public void FreeChest()
    {
        MasterCanvasUIManager.Instance.buttonFreeChest.gameObject.SetActive(false);
        MasterCanvasUIManager.Instance.freeChestHint.SetActive(false);
        MasterCanvasUIManager.Instance.freeChestTimerBox.SetActive(true);
        GiveChest(() => BuildChest(Chest.ChestType.Free), Chest.ChestType.Free);
    }

    /// <summary>
    /// The chest for a boss level passed. The first ones, at levels 8 to 24, are fixed chests that
    /// bring the next towers; later ones are random.
    /// </summary>
    public void BossChest()
    {
        int levelNumber = GameManager.Instance.CurrentLevelNumber;
        GiveChest(() => BuildBossChest(levelNumber), Chest.ChestType.Boss);
    }

    public void BasicChest(bool alreadyPaid)
    {
        BuyChest(Chest.ChestType.Basic, PlayerPrefsManager.Instance.BasicChestCost, alreadyPaid);
    }

    public void PowerChest(bool alreadyPaid)
    {
        BuyChest(Chest.ChestType.Power, PlayerPrefsManager.Instance.PowerChestCost, alreadyPaid);
    }

    public void UltraChest(bool alreadyPaid)
    {
        BuyChest(Chest.ChestType.Ultra, PlayerPrefsManager.Instance.UltraChestCost, alreadyPaid);
    }

    /// <summary>
    /// Called at each level start: the first time area 6 is played, a chest brings the break
    /// towers. It is marked opened only when opened, so a chest left unopened is given again.
    /// </summary>
    public void AreaStartChest()
    {
        if (GameManager.Instance.CurrentArea != AreaStartChestArea || PlayerPrefsManager.Instance.Area6StartChestOpened || areaStartChestGiven)
        {
            return;
        }
        areaStartChestGiven = true;
        GiveChest(() =>
        {
            Chest chest = new Chest();
            chest.Area6StartChest();
            PlayerPrefsManager.Instance.Area6StartChestOpened = true;
            return chest;
        }, null);
    }

    /// <summary>
    /// The developer chest with plenty of every higher tower card and gems.
    /// </summary>
    public void OpenDevChest()
    {
        GiveChest(() =>
        {
            Chest chest = new Chest();
            chest.DevChest();
            return chest;
        }, null);
    }

    /// <summary>
    /// A tap on the chest view: before opening it opens the chest, during the reveal it hides the
    /// card shown, so the next one shows.
    /// </summary>
    public void OpenChestViewOnClick()
    {
        if (!shouldCheckOnHidePopup)
        {
            ExecuteOpenChestButtonClick();
            return;
        }
        foreach (UIPopup popup in cardPopups)
        {
            if (popup != null && popup.gameObject.activeSelf)
            {
                popup.Hide();
                return;
            }
        }
    }

    /// <summary>
    /// Clicks the open button, which runs ChestOpenButton; nothing happens once it is hidden.
    /// </summary>
    public void ExecuteOpenChestButtonClick()
    {
        MasterCanvasUIManager.Instance.openChestButton.Press();
    }

    /// <summary>
    /// After the open button is clicked: the button goes away, so the chest opens once.
    /// </summary>
    public void OpenChestViewPostProcess()
    {
        MasterCanvasUIManager.Instance.openChestButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the chest in the view: builds it (which grants the rewards), unlocks and saves the
    /// cards received and queues one card pop-up per card.
    /// </summary>
    public void ShowChest()
    {
        if (pendingChests.Count == 0)
        {
            return;
        }
        PendingChest pending = pendingChests.Dequeue();
        PlayerPrefsManager.Instance.HasActiveChest = false;
        Chest chest = pending.build();

        shouldCheckOnHidePopup = true;
        cardPopups.Clear();
        foreach (KeyValuePair<GameObject, int> chestCard in chest.orderdCards)
        {
            Card prefabCard = chestCard.Key.GetComponent<Card>();
            bool isNewCard = prefabCard.IsCardLocked();
            prefabCard.UnlockCard();
            ShowCardPopup(chestCard.Key, chestCard.Value, isNewCard);
        }
        CardManager.Instance.SaveCardsState();
        UIManager.Instance.CheckIfCardIsUpgradable();
    }

    /// <summary>
    /// Ends the result: the result part (the view holding the result grid) hides, the revealed
    /// cards are removed and the chest view closes, or shows the next chest waiting.
    /// </summary>
    public void ClaimChest()
    {
        shouldCheckOnHidePopup = false;
        cardPopups.Clear();
        Transform chestResultGrid = MasterCanvasUIManager.Instance.chestResultGrid;
        UIView resultView = chestResultGrid.GetComponentInParent<UIView>();
        if (resultView != null && resultView != MasterCanvasUIManager.Instance.chestOpenView)
        {
            resultView.Hide();
        }
        for (int i = chestResultGrid.childCount - 1; i >= 0; i--)
        {
            Destroy(chestResultGrid.GetChild(i).gameObject);
        }
        chestViewBusy = false;
        if (pendingChests.Count > 0)
        {
            ShowChestView();
        }
        else
        {
            MasterCanvasUIManager.Instance.chestOpenView.Hide();
        }
    }

    private void BuyChest(Chest.ChestType chestType, int cost, bool alreadyPaid)
    {
        if (!alreadyPaid)
        {
            if (GameManager.Instance.GemAmount < cost)
            {
                UIHelper.Notify(I2.Loc.ScriptLocalization.Not_enough_Gem, UIHelper.PopupMode.WithSlideUp);
                return;
            }
            GameManager.Instance.DecreaseGem(cost, "Chest", chestType.ToString());
        }
        GiveChest(() => BuildChest(chestType), chestType);
    }

    /// <summary>
    /// Queues the chest and shows it unless another chest is in the view. A saved type makes it the
    /// active chest in the prefs while it waits in the view.
    /// </summary>
    private void GiveChest(Func<Chest> build, Chest.ChestType? savedType)
    {
        pendingChests.Enqueue(new PendingChest { build = build, savedType = savedType });
        if (!chestViewBusy)
        {
            ShowChestView();
        }
    }

    private void ShowChestView()
    {
        PendingChest next = pendingChests.Peek();
        if (next.savedType.HasValue)
        {
            PlayerPrefsManager.Instance.HasActiveChest = true;
            PlayerPrefsManager.Instance.CurrentChestType = next.savedType.Value;
        }
        chestViewBusy = true;
        MasterCanvasUIManager.Instance.openChestButton.gameObject.SetActive(true);
        MasterCanvasUIManager.Instance.chestOpenView.Show();
    }

    private Chest BuildChest(Chest.ChestType chestType)
    {
        Chest chest;
        switch (chestType)
        {
            case Chest.ChestType.Free:
                chest = new Chest();
                chest.FreeChest();
                return chest;
            default:
                return new Chest(chestType);
        }
    }

    private Chest BuildBossChest(int levelNumber)
    {
        Chest chest = new Chest();
        switch (levelNumber)
        {
            case 8:
                chest.BossChest1();
                break;
            case 12:
                chest.BossChest2();
                break;
            case 16:
                chest.BossChest3();
                break;
            case 20:
                chest.BossChest4();
                break;
            case 24:
                chest.BossChest5();
                break;
            default:
                chest.BossChest();
                break;
        }
        return chest;
    }

    /// <summary>
    /// The card is made outside the hidden pop-up, so its Awake finds its parts before the count
    /// and the new mark are set, then it is put in the pop-up's "Container".
    /// </summary>
    private void ShowCardPopup(GameObject cardPrefab, int count, bool isNewCard)
    {
        UIPopup popup = UIPopupManager.GetPopup(CardPopupName);
        Card card = Instantiate(cardPrefab).GetComponent<Card>();
        card.chestOpenCardUI = true;
        card.cardNumText.text = "x" + count.ToString();
        card.newImage.gameObject.SetActive(isNewCard);
        card.transform.SetParent(popup.transform.FindDeepChild("Container"), false);
        cardPopups.Add(popup);
        UIPopupManager.ShowPopup(popup);
    }
}
