// Cards and chests in the start program: the card prefabs at "Prefabs/Cards/{Rarity}/{CardName}" (a chest draws at random
// from a rarity folder, so each folder holds the cards of that rarity, the coins and gems included), and the Area scene's
// pieces for them: the cards view with one card of each kind it shows, the chest open view with its open button and its
// result part, and the shop's chest section with the ShopManager on the shop view. Art is blank.
using Doozy.Engine;
using Doozy.Engine.UI;
using RTLTMPro;
using UnityEngine;
using static Popups;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Cards
{
    static readonly string[] RaceCards = { "SingleTarget", "Poison", "Freez", "Splash", "Break" };
    static readonly string[] RaceTitles = { "Single Target", "Poison", "Freeze", "Splash", "Break" };
    static readonly string[] RaceDescriptions =
    {
        "Hits one enemy at a time.", "Poisons enemies: damage over time.", "Stuns or slows the enemy it hits.",
        "Hits every enemy around its target.", "Breaks the shields of enemies."
    };

    /// <summary>The non-tower cards: rarity folder, name, title and description.</summary>
    static readonly (Card.Rarity rarity, Card.CardName name, string title, string description)[] OtherCards =
    {
        (Card.Rarity.Common, Card.CardName.Energy, "Energy", "Energy for new towers."),
        (Card.Rarity.Rare, Card.CardName.Coin, "Coin", "Coins for card upgrades."),
        (Card.Rarity.Epic, Card.CardName.Coin, "Coin", "Coins for card upgrades."),
        (Card.Rarity.Common, Card.CardName.Gem5, "5 Gems", "Gems."),
        (Card.Rarity.Rare, Card.CardName.Gem20, "20 Gems", "Gems."),
        (Card.Rarity.Epic, Card.CardName.Gem50, "50 Gems", "Gems."),
        (Card.Rarity.Common, Card.CardName.TowerSpawner, "Tower Spawner", "New towers come at a higher merge level."),
        (Card.Rarity.Rare, Card.CardName.TowerSpot, "Tower Spot", "Opens one more merge slot.")
    };

    public static void Register()
    {
        for (int race = 0; race < RaceCards.Length; race++)
            for (int n = 1; n <= 4; n++)
            {
                var name = (Card.CardName)System.Enum.Parse(typeof(Card.CardName), RaceCards[race] + "Tower" + n);
                var rarity = (Card.Rarity)(n - 1);
                Card.CardType type = (Card.CardType)(n - 1);
                int raceIndex = race, typeIndex = n - 1;
                Resources.Register(Path(rarity, name), () =>
                {
                    Card card = Prefab(rarity, name, type, RaceTitles[raceIndex] + " Tower " + (typeIndex + 1), RaceDescriptions[raceIndex]);
                    card.towerRace = (TowerManager.TowerRace)raceIndex;
                    card.towerType = (TowerManager.TowerType)typeIndex;
                    return card.gameObject;
                });
            }
        foreach (var other in OtherCards)
        {
            Card.CardType type = other.name == Card.CardName.Energy ? Card.CardType.Energy
                : other.name == Card.CardName.Coin ? Card.CardType.Coin
                : other.name == Card.CardName.TowerSpawner ? Card.CardType.TowerSpawner
                : other.name == Card.CardName.TowerSpot ? Card.CardType.TowerSpot : Card.CardType.Gem;
            Resources.Register(Path(other.rarity, other.name), () => Prefab(other.rarity, other.name, type, other.title, other.description).gameObject);
        }
    }

    static string Path(Card.Rarity rarity, Card.CardName name) { return "Prefabs/Cards/" + rarity + "/" + name; }

    /// <summary>A card: the Card with its fields, a root Image (the active border), Button, UIButton (a tap opens the
    /// card's properties pop-up) and CanvasGroup, and the children Card.Awake finds by name.</summary>
    static Card Prefab(Card.Rarity rarity, Card.CardName name, Card.CardType type, string title, string description)
    {
        var go = new GameObject(name.ToString());
        Image border = go.AddComponent<Image>();
        go.AddComponent<Button>().targetGraphic = border;
        UIButton button = go.AddComponent<UIButton>();
        go.AddComponent<CanvasGroup>();
        Card card = go.AddComponent<Card>();
        card.cardType = type;
        card.cardRarity = rarity;
        card.cardName = name;
        card.cardNameI2Key = title;
        card.cardDescription = description;
        button.OnClick.AddPersistentListener(card, "ShowPropertiesPopup");

        Child<Image>(go.transform, "MainBG");
        Child<Image>(go.transform, "Image");
        Text(go.transform, "Title", title);
        RTLTextMeshPro levelText = Text(go.transform, "TextLevel");
        Text(go.transform, "Value");
        Text(go.transform, "CardNum").gameObject.SetActive(false);
        Text(go.transform, "TextActive", "Active").gameObject.SetActive(false);
        // Energy, coin and gem cards have no level and no progress.
        bool upgradable = type <= Card.CardType.TowerSpot;
        levelText.gameObject.SetActive(upgradable);
        Image bar = Child<Image>(go.transform, "Bar");
        bar.gameObject.SetActive(upgradable);
        Child<Image>(bar.transform, "BarGreen").gameObject.SetActive(false);
        Child<Image>(bar.transform, "BarYellow").gameObject.SetActive(false);
        Text(bar.transform, "TextBar");
        Child<Image>(go.transform, "UpgradeArrow").gameObject.SetActive(false);
        Child<Image>(go.transform, "ImageNew").gameObject.SetActive(false);
        Child<Image>(go.transform, "ImageFade").gameObject.SetActive(false);
        return card;
    }

    /// <summary>The Area scene's card and chest pieces, under the master canvas (called from BuildArea).</summary>
    public static void Build(MasterCanvasUIManager master)
    {
        CardsView(master);
        ChestViews(master);
        Shop(master);
    }

    /// <summary>The cards view: a scroll list with the 20 tower cards, the spawner and the spot cards, opened by the
    /// main view's cards button (its lock and upgrade hint on it).</summary>
    static void CardsView(MasterCanvasUIManager master)
    {
        UIView view = Game.View("General", "Cards", master.transform, false);
        PausePlay(view);
        view.OnShow.AddListener(() => CardManager.Instance.ScrollToTop());
        view.OnHide.AddListener(() => CardManager.Instance.DisableCardViewScrollRect());
        master.cardsViewButton = Game.Make<Button>("CardsViewButton", master.mainView.transform);
        master.cardsViewButton.onClick.AddPersistentListener(view, "Show");
        master.cardsLockImage = Game.Make<Image>("CardsLock", master.cardsViewButton.transform);
        master.cardUpgradeHint = new GameObject("CardUpgradeHint");
        master.cardUpgradeHint.transform.SetParent(master.cardsViewButton.transform, false);
        master.cardUpgradeHintText = Game.Label("UpgradeHintText", master.cardUpgradeHint.transform);
        master.cardUpgradeHint.SetActive(false);
        master.cardsViewCloseBtn = Game.Make<Button>("CloseButton", view.transform);
        master.cardsViewCloseBtn.onClick.AddPersistentListener(view, "Hide");

        ScrollRect scroll = Game.Make<ScrollRect>("CardsScroll", view.transform);
        master.cardsViewScrollRect = scroll;
        scroll.content = Content(scroll.transform);
        for (int race = 0; race < RaceCards.Length; race++)
            for (int n = 1; n <= 4; n++)
                Place(scroll.content, Path((Card.Rarity)(n - 1), (Card.CardName)System.Enum.Parse(typeof(Card.CardName), RaceCards[race] + "Tower" + n)));
        Place(scroll.content, Path(Card.Rarity.Common, Card.CardName.TowerSpawner));
        Place(scroll.content, Path(Card.Rarity.Rare, Card.CardName.TowerSpot));
        master.singleShotCard = Find(scroll.content, Card.CardName.SingleTargetTower1);
        master.towerSpawnerCard = Find(scroll.content, Card.CardName.TowerSpawner);
        master.freezeTower3Card = Find(scroll.content, Card.CardName.FreezTower3);
        master.breakTower1Card = Find(scroll.content, Card.CardName.BreakTower1);
        // Over the break cards until area 6 (UIManager shows it by area).
        master.BreakTowerLockImage = Game.Make<Image>("BreakTowerLock", scroll.transform).gameObject;
    }

    static void Place(Transform content, string path)
    {
        GameObject card = Object.Instantiate((GameObject)Resources.Load(path), content, false);
        card.name = card.GetComponent<Card>().cardName.ToString();
    }

    static Button Find(Transform content, Card.CardName name) { return content.Find(name.ToString()).GetComponent<Button>(); }

    static RectTransform Content(Transform parent)
    {
        var go = new GameObject("Content", typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.AddComponent<GridLayoutGroup>();
        return (RectTransform)go.transform;
    }

    /// <summary>The chest open view: a tap anywhere (MasterCanvasUIManager.OpenChestViewOnClick), the open button
    /// (ChestOpenButton) and the result part, which the game event "OpenChestResult" shows: the result grid the
    /// revealed cards move to and the claim button.</summary>
    static void ChestViews(MasterCanvasUIManager master)
    {
        UIView open = master.chestOpenView;
        PausePlay(open);
        Game.Make<UIButton>("TapArea", open.transform).OnClick.AddPersistentListener(master, "OpenChestViewOnClick");
        UIButton openButton = Game.Make<UIButton>("OpenChestButton", open.transform);
        ChestOpenButton chestOpen = openButton.gameObject.AddComponent<ChestOpenButton>();
        chestOpen.chestOpenVFX = Game.Make<ParticleSystem>("ChestOpenVFX", openButton.transform);
        chestOpen.chestOpeningVFX = Game.Make<ParticleSystem>("ChestOpeningVFX", openButton.transform);
        openButton.OnClick.AddPersistentListener(chestOpen, "OpenChestViewPostProcessAndShowChest");
        master.openChestButton = openButton;

        UIView result = Game.View("General", "ChestResult", open.transform, false);
        PausePlay(result);
        var grid = Game.Make<GridLayoutGroup>("ChestResultGrid", result.transform);
        master.chestResultGrid = grid.transform;
        master.claimChestBtn = Game.Make<Button>("ClaimButton", result.transform);
        master.claimChestBtn.onClick.AddPersistentListener(master, "ClaimChest");
        ClaimedRewardPopup effect = result.gameObject.AddComponent<ClaimedRewardPopup>();
        effect.VFX = Game.Make<ParticleSystem>("VFX", result.transform);
        result.OnShow.AddPersistentListener(effect, "InitAfterShow");

        GameEventListener listener = Game.Make<GameEventListener>("ChestResultListener", open.transform);
        listener.GameEvent = "OpenChestResult";
        listener.Event.AddPersistentListener(result, "Show");
    }

    /// <summary>The shop's chest section (Shop.Build makes the rest of the shop and reuses this ShopManager): the
    /// ShopManager on the shop view, the free chest button with its countdown box and its hint, and the Basic/Power/Ultra
    /// chest buttons that open their info pop-ups.</summary>
    static void Shop(MasterCanvasUIManager master)
    {
        Transform shop = master.shopView.transform;
        ShopManager manager = Game.Make<ShopManager>("ShopManager", shop);
        master.shopLootBoxSection = Game.Make<Transform>("LootBoxSection", shop);
        Button free = Game.Make<Button>("FreeChestButton", master.shopLootBoxSection);
        free.onClick.AddPersistentListener(manager, "OnFreeChestButtonClick");
        master.buttonFreeChest = free.image;
        master.freeChestHint = Game.Make<Image>("FreeChestHint", master.mainView.transform).gameObject;
        master.freeChestTimerBox = Game.Make<Image>("FreeChestTimer", master.shopLootBoxSection).gameObject;
        master.textFreeChestRemainingTime = Game.Label("FreeChestTime", master.freeChestTimerBox.transform);
        master.freeChestTimerBox.SetActive(false);
        master.basicChestBuyBtn = Game.Make<Button>("BasicChestButton", master.shopLootBoxSection);
        master.basicChestBuyBtn.onClick.AddPersistentListener(manager, "OnBasicChestButtonClick");
        Game.Make<Button>("PowerChestButton", master.shopLootBoxSection).onClick.AddPersistentListener(manager, "OnPowerChestButtonClick");
        Game.Make<Button>("UltraChestButton", master.shopLootBoxSection).onClick.AddPersistentListener(manager, "OnUltraChestButtonClick");
    }
}

/// <summary>Doozy's game event listener: while enabled, runs its event when the named game event is sent.</summary>
public class GameEventListener : MonoBehaviour
{
    public string GameEvent;
    public UnityEvent Event = new UnityEvent();

    void OnEnable() { Message.AddListener<GameEventMessage>(OnMessage); }

    void OnDisable() { Message.RemoveListener<GameEventMessage>(OnMessage); }

    void OnMessage(GameEventMessage message)
    {
        if (this && message.EventName == GameEvent) Event.Invoke();
    }
}
