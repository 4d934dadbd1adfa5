// The pop-up prefabs, registered at "Popups/<name>" for UIPopup.GetPopup: each root has a UIPopup whose Data lists the
// labels, images and buttons in the order the game fills them, the pop-up's own component with the references its job
// needs, and the show/hide and button wiring the game's prefabs had. Taps go by hierarchy order, so a pop-up's Data
// buttons come first and its close button after its other buttons. Pop-ups over play pause it (GameActions). Art is blank.
using System;
using System.Collections.Generic;
using Doozy.Engine.UI;
using I2.Loc;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Reward = DailyRewardRewards.RewardsType;
using DayChest = DailyRewardRewards.DailyRewardChestType;

public static class Popups
{
    public static void Register()
    {
        Add("YesNoPopup", p =>
        {
            // Both buttons are made first, so they take Data.Buttons slots 0 and 1 and come before
            // the labels in hierarchy order. Their text labels are then parented to them.
            UIButton first = DataButton(p, "Button1"), second = DataButton(p, "Button2");
            Label(p, "Title");
            Label(p, "Message");
            // The button texts live under their buttons but are still Data labels 2 and 3, after
            // Title (0) and Message (1).
            Label(p, "Button1Text", first.transform);
            Label(p, "Button2Text", second.transform);
            PausePlay(p);
        });
        Add("MessagePopup", p =>
        {
            // The close button is this pop-up's only button, so making it first does not put it
            // ahead of any Data button.
            Close(p);
            Label(p, "Title");
            Label(p, "Message");
        });
        Add("IconMessagePopup", p =>
        {
            Close(p);
            Label(p, "Title");
            Label(p, "Message");
            DataImage(p, "Icon");
            var c = Add<PopupIconText>(p);
            c.VFX = Child<ParticleSystem>(p.transform, "VFX");
            // The VFX is started by the component's PlayVFX, which is wired to the pop-up's show
            // event.
            On(p, c, "PlayVFX");
        });
        // Has one Data button and nothing else: no close button, no component and no pause.
        Add("UpdatePopup", p => DataButton(p, "ButtonUpdate"));

        Add("BoosterPopup", p =>
        {
            var c = Add<BoosterPopup>(p);
            c.thisPopup = p;
            c.showAdBtn = DataButton(p, "ButtonAd").GetComponent<Button>();
            c.payGemBtn = DataButton(p, "ButtonGem").GetComponent<Button>();
            // The free button starts hidden but still holds Data.Buttons slot 2, after the ad and
            // gem buttons. Its UI Button is what the component toggles.
            c.freeBoosterBtn = DataButton(p, "ButtonFree", active: false).GetComponent<Button>();
            // Close comes after the three Data buttons, which keeps the close button last among
            // them in hierarchy order.
            Close(p);
            // The gem cost text is a child of the gem button, so it shows or hides with that
            // button.
            c.gemCostText = Text(c.payGemBtn.transform, "GemCost");
            c.showAdBtnDescription = Text(p.transform, "AdDescription");
            c.boosterPopupTitle = Text(p.transform, "Title");
            c.boosterPopupDescription = Text(p.transform, "Description");
            c.boosterPopupProgressBar = Child<Image>(p.transform, "Progress");
            // The timer sits under the progress bar image and goes with it.
            c.boosterPopupTimer = Text(c.boosterPopupProgressBar.transform, "Timer");
            c.adRewardProgress = Child<Image>(p.transform, "AdRewardProgress");
            // The ad reward's description and timer are both children of the ad reward progress
            // image.
            c.adRewardDesc = Text(c.adRewardProgress.transform, "AdRewardDescription");
            c.adRewardTimer = Text(c.adRewardProgress.transform, "AdRewardTimer");
            c.gemAmountText = Text(p.transform, "Gems");
            c.coinAmountText = Text(p.transform, "Coins");
            On(p, c, "SetParent");
            PausePlay(p);
        });
        // Both offers share one builder and differ only in the name they are registered under.
        Add("ReduceBossHealthPopup", GamePlayOffer);
        Add("LevelFailPopup", GamePlayOffer);
        Add("IdlePopup", p =>
        {
            var c = Add<IdlePopup>(p);
            c.thisPopup = p;
            Button(p.transform, "ButtonAd", c, "OnAdButtonClicked");
            // Button returns the UIButton, whose transform is used to put the GemCost text under
            // the gem button.
            c.gemCostText = Text(Button(p.transform, "ButtonGem", c, "OnPayGemButtonClicked").transform, "GemCost");
            Close(p);
            c.energyAmountText = Text(p.transform, "Energy");
            c.gemAmountText = Text(p.transform, "Gems");
            c.coinAmountText = Text(p.transform, "Coins");
            On(p, c, "InitAfterShow", "AfterHide");
            PausePlay(p);
        });
        Add("SpecialOfferPopup", p =>
        {
            var c = Add<SpecialOfferPopup>(p);
            // Offer is also used for the shop's box. Here the pop-up root is the parent, and Close
            // follows so the buy button comes first.
            Offer(c, p.transform);
            Close(p);
            On(p, c, "InitAfterShow");
        });

        // Cards (Card.UpdatePropertiesPopupUI fills Data; it finds ButtonUpgrade, ButtonUse, TextIsActive, UpgradeArrow by name).
        Add("TowerCardPropertiesPopup", p => CardProperties(p, true));
        Add("OtherCardPropertiesPopup", p => CardProperties(p, false));
        Add("ReplaceRacePopup", p =>
        {
            var c = Add<ReplaceRacePopup>(p);
            // Each replace button calls Replace with its own index as text, "0" to "3". The loop
            // variable is turned into a string on each pass, so every button gets a different
            // argument.
            for (int i = 0; i < 4; i++) Button(p.transform, "ButtonReplace" + i, c, "Replace", i.ToString());
            Close(p);
            c.cardsBox = Child(p.transform, "CardsBox").transform;
            // Four empty slots, Slot0 to Slot3, under CardsBox. They match the four replace
            // buttons by index.
            for (int i = 0; i < 4; i++) Child(c.cardsBox, "Slot" + i);
        });

        // Chests: the shop's info pop-ups buy with gems; each revealed card shows in a CardPopup's "Container".
        foreach (Chest.ChestType type in new[] { Chest.ChestType.Basic, Chest.ChestType.Power, Chest.ChestType.Ultra })
            Add(type + "ChestInfoPopup", p =>
            {
                var c = Add<ChestInfoPopupBuy>(p);
                // A foreach variable is new on each pass, so each registered builder keeps its own
                // chest type rather than the last one.
                c.chestType = type;
                // Adds a second listener to the buy button that hides the pop-up with "False", the
                // same call the close button makes.
                Button(p.transform, "ButtonBuy", c, "Buy").OnClick.AddPersistentListener(p, "Hide", "False");
                Close(p);
            });
        Add("CardPopup", p =>
        {
            Child(p.transform, "Container");
            // Passing null for the show method wires only the hide event.
            On(p, Add<CardPopup>(p), null, "OnCardPopupHide");
        });

        Add("DailyRewardPopup", p =>
        {
            var c = Add<DailyRewardPopup>(p);
            c.claimButton = Button(p.transform, "ButtonClaim", c, "ClaimReward").GetComponent<Button>();
            // The received button starts hidden. A tap on it hides the pop-up directly, with no
            // call into the component.
            c.receivedButton = Button(p.transform, "ButtonReceived", p, "Hide", "False", false).GetComponent<Button>();
            Close(p);
            // A hidden button wired to the component's debug method. Its UI Button is kept in
            // nextDayButton.
            c.nextDayButton = Button(p.transform, "ButtonNextDay", c, "NextDayForDebug", active: false).GetComponent<Button>();
            Transform days = Child(p.transform, "Days").transform;
            // Seven days. Days 3, 6 and 7 give chests (Silver, Golden, Legendary), and day 7 also
            // gives 50 gems.
            c.rewardItems = new List<DailyRewardItem>
            {
                Day(days, 1, DayChest.None, (Reward.Coin, 100)),
                Day(days, 2, DayChest.None, (Reward.Gem, 10)),
                Day(days, 3, DayChest.Silver, (Reward.Chest, 1)),
                Day(days, 4, DayChest.None, (Reward.Coin, 300)),
                Day(days, 5, DayChest.None, (Reward.Gem, 20)),
                Day(days, 6, DayChest.Golden, (Reward.Chest, 1)),
                Day(days, 7, DayChest.Legendary, (Reward.Chest, 1), (Reward.Gem, 50)),
            };
            On(p, c, "InitAfterShow");
            PausePlay(p);
        });
        Add("ClaimedDailyRewardPopup", p =>
        {
            // The claim button is a Data button but also hides the pop-up itself when tapped.
            DataButton(p, "ButtonClaim").OnClick.AddPersistentListener(p, "Hide", "False");
            // Two game components share the root: one gets the Content transform, and the other
            // owns the VFX and starts on show.
            Add<DailyRewardClaimedRewardPopup>(p).content = Child(p.transform, "Content").transform;
            var fx = Add<ClaimedRewardPopup>(p);
            fx.VFX = Child<ParticleSystem>(p.transform, "VFX");
            On(p, fx, "InitAfterShow");
            PausePlay(p);
        });

        Add("LeaderboardPopup", p =>
        {
            var c = Add<LeaderboardPopup>(p);
            // GetComponent<Image> finds the Image that Button added as the tab button's target
            // graphic.
            c.tabTitle1 = Button(p.transform, "Tab1Button", c, "ActiveTab1").GetComponent<Image>();
            c.tabTitle2 = Button(p.transform, "Tab2Button", c, "ActiveTab2").GetComponent<Image>();
            Close(p);
            c.currentAreaTitle = Text(c.tabTitle1.transform, "CurrentAreaTitle");
            c.globalTitle = Text(c.tabTitle2.transform, "GlobalTitle");
            c.tab1 = Child<Image>(p.transform, "Tab1");
            // List makes a ScrollRect under each tab and returns its Content transform through the
            // out parameter.
            c.currentListScrollRect = List(c.tab1.transform, out c.currentAreaListTransform);
            c.tab2 = Child<Image>(p.transform, "Tab2");
            c.globallistScrollRect = List(c.tab2.transform, out c.globalListTransform);
            // The loading object starts hidden.
            c.loadingImage = Child(p.transform, "Loading", false);
            c.connectFailedText = Localized(p.transform, "ConnectFailed", "No internet access");
            // The failure text starts hidden. Its LocalizedText sets the translation each time it
            // is shown.
            c.connectFailedText.gameObject.SetActive(false);
            // Row prefabs are separate objects, not children of the pop-up.
            c.normalRowPrefab = Row("LeaderboardRow");
            c.userRowPrefab = Row("LeaderboardUserRow");
            On(p, c, "AfterShow", "AfterHide");
            PausePlay(p);
        });
        Add("SettingsPopup", p =>
        {
            var c = Add<SettingsPopup>(p);
            // Each button passes the state to switch to. The "on" button sends "False", so tapping
            // it turns music off, and the "off" button sends "True".
            c.musicOn = Button(p.transform, "MusicOn", c, "MusicToggle", "False").GetComponent<Button>();
            c.musicOff = Button(p.transform, "MusicOff", c, "MusicToggle", "True").GetComponent<Button>();
            c.soundOn = Button(p.transform, "SoundOn", c, "SoundToggle", "False").GetComponent<Button>();
            c.soundOff = Button(p.transform, "SoundOff", c, "SoundToggle", "True").GetComponent<Button>();
            // The icons of the on and off states ("Music on", ...), as `screen` shows them.
            foreach (Button b in new[] { c.musicOn, c.musicOff, c.soundOn, c.soundOff }) Text(b.transform, "Icon", b.name.Replace("On", " on").Replace("Off", " off"));
            // Added after the four toggles, so it comes after them in hierarchy order but before
            // Close.
            Button(p.transform, "ButtonChangeName", c, "OpenChangeNamePopup");
            Close(p);
            c.username = Text(p.transform, "Username");
            PausePlay(p);
        });
        Add("ChangeNamePopup", p =>
        {
            var c = Add<ChangeUsername>(p);
            Button(p.transform, "ButtonConfirm", c, "ChangeName");
            Close(p);
            c.newUsername = Child<TMP_InputField>(p.transform, "InputField");
            c.placeHolder = Text(c.newUsername.transform, "Placeholder");
        });
        Add("RateUsPopup", p =>
        {
            var c = Add<RateUs>(p);
            p.gameObject.AddComponent<CafeIntent>();
            // Both answers first call their component method, then a second listener hides the
            // pop-up.
            Button(p.transform, "ButtonYes", c, "OnYesButtonClicked").OnClick.AddPersistentListener(p, "Hide", "False");
            Button(p.transform, "ButtonNo", c, "OnNoButtonClicked").OnClick.AddPersistentListener(p, "Hide", "False");
            PausePlay(p);
        });
        Add("ShieldEnemyIntroPopup", p =>
        {
            var c = Add<ShieldEnemyIntroPopup>(p);
            Close(p);
            // Each tower is an Animator object. The field keeps only its GameObject.
            c.tower1 = Child<Animator>(p.transform, "Tower1").gameObject;
            c.tower2 = Child<Animator>(p.transform, "Tower2").gameObject;
            c.tower3 = Child<Animator>(p.transform, "Tower3").gameObject;
            PausePlay(p);
            // Runs after the three tower fields are set, so it can use them.
            Pieces.ShieldEnemyIntro(p, c);
        });
    }

    /// <summary>ReduceBossHealthPopup and LevelFailPopup: pay by ad or gems, for the boss fight or the level-fail offer.</summary>
    static void GamePlayOffer(UIPopup p)
    {
        // Shared by two pop-ups. All references go onto one GamePlaySpecialOffer on the root.
        var c = Add<GamePlaySpecialOffer>(p);
        c.thisPopup = p;
        Button(p.transform, "ButtonAd", c, "OnAdButtonClicked");
        c.gemCostText = Text(Button(p.transform, "ButtonGem", c, "OnPayGemButtonClicked").transform, "GemCost");
        Close(p);
        c.descriptionText = Text(p.transform, "Description");
        c.gemAmountText = Text(p.transform, "Gems");
        c.coinAmountText = Text(p.transform, "Coins");
        c.box1Description = Text(p.transform, "Box1Description");
        c.image = Child<Image>(p.transform, "Image");
        // The box 2 texts are children of the image and show or hide with it.
        c.box2Title = Text(c.image.transform, "Box2Title");
        c.box2Description = Text(c.image.transform, "Box2Description");
        c.VFX = Child<ParticleSystem>(p.transform, "VFX");
        On(p, c, "InitAfterShow");
        PausePlay(p);
    }

    /// <summary>Data as Card fills it: labels (12 tower / 8 other), images (7 / 5), buttons upgrade and use (tower only).</summary>
    static void CardProperties(UIPopup p, bool tower)
    {
        var c = Add<CardPropertiesPopup>(p);
        // ButtonUpgrade is Data button 0. For towers, ButtonUse is button 1.
        DataButton(p, "ButtonUpgrade");
        if (tower) DataButton(p, "ButtonUse");
        Close(p);
        string[] labels = { "Rarity", "Name", "Level", "Progress", "CardCount", "UpgradeCost", "Power", "Description", "Coins", "LevelAbb", "TotalLevel", "TotalPower" };
        // The other-card list drops Power, LevelAbb, TotalLevel and TotalPower, which leaves 8
        // labels.
        if (!tower) labels = new[] { "Rarity", "Name", "Level", "Progress", "CardCount", "UpgradeCost", "Description", "Coins" };
        foreach (string label in labels) Label(p, label);
        string[] images = { "Icon", "ProgressBar", "UpgradeReady", "MaxBadge", "MaxBar", "EnoughCards", "EnoughCardsGlow" };
        // Towers take all 7 images and other cards the first 5, ending at MaxBar. Indexes 3 and 4
        // (MaxBadge, MaxBar) start hidden. For example, i = 3 gives DataImage(p, "MaxBadge",
        // false).
        for (int i = 0; i < (tower ? 7 : 5); i++) DataImage(p, images[i], i != 3 && i != 4);
        Child(p.transform, "UpgradeArrow");
        c.upgradeFX = Child<ParticleSystem>(p.transform, "UpgradeFX");
        PausePlay(p);
        // Other cards stop here and get no TextIsActive text, power text or stat rows.
        if (!tower) return;
        Text(p.transform, "TextIsActive");
        // Index 6 in the tower label list is "Power". Only the tower path reaches this line, where
        // that list holds at least seven labels.
        c.powerText = p.Data.Labels[6].GetComponent<RTLTextMeshPro>();
        Stat(p.transform, "ImpactDamage", out c.impactDamage, out c.impactDamageProgress, out c.impactDamageProgressText, out c.impactDamageUpdateAmount);
        Stat(p.transform, "DamageOverTime", out c.damageOverTime, out c.damageOverTimeProgress, out c.damageOverTimeProgressText, out c.damageOverTimeUpdateAmount);
        Stat(p.transform, "Speed", out c.speed, out c.speedProgress, out c.speedProgressText, out c.speedUpdateAmount);
        Stat(p.transform, "Range", out c.range, out c.rangeProgress, out c.rangeProgressText, out c.rangeUpdateAmount);
        Stat(p.transform, "SlowStun", out c.slowStun, out c.slowStunProgress, out c.slowStunProgressText, out c.slowStunUpdateAmount);
        Stat(p.transform, "SplashRadius", out c.splashRadius, out c.splashRadiusProgress, out c.splashRadiusProgressText, out c.splashRadiusUpdateAmount);
    }

    /// <summary>
    /// One stat row under the pop-up root: a row object holding a Progress bar, a Value text and an
    /// UpdateAmount text. They come back through the four out parameters.
    /// </summary>
    static void Stat(Transform parent, string name, out GameObject row, out Image bar, out RTLTextMeshPro value, out RTLTextMeshPro next)
    {
        row = Child(parent, name);
        bar = Child<Image>(row.transform, "Progress");
        value = Text(row.transform, "Value");
        next = Text(row.transform, "UpdateAmount");
    }

    /// <summary>An offer's content (title, deadline, three boxes, buy button with prices, ticket, VFX): the pop-up's and the shop box's.</summary>
    internal static void Offer(SpecialOfferPopup c, Transform root)
    {
        // The buy button is made first, so its price texts can be parented to it.
        UIButton buy = Button(root, "ButtonBuy", c, "PurchaseOffer");
        c.offerTitle = Text(root, "OfferTitle");
        c.deadLineTimeText = Text(root, "DeadLine");
        Box(root, 1, out c.box1Icon, out c.box1ValueText);
        Box(root, 2, out c.box2Icon, out c.box2ValueText);
        Box(root, 3, out c.box3Icon, out c.box3ValueText);
        c.oldPriceText = Text(buy.transform, "OldPrice");
        c.newPriceText = Text(buy.transform, "NewPrice");
        c.ticketImage = Child<Image>(root, "Ticket");
        c.ticketTitleText = Text(c.ticketImage.transform, "TicketTitle");
        c.VFX = Child<ParticleSystem>(root, "VFX");
    }

    static void Box(Transform parent, int n, out Image icon, out RTLTextMeshPro value)
    {
        // Each box is an Image named Box1 to Box3, with a Value text under it.
        icon = Child<Image>(parent, "Box" + n);
        value = Text(icon.transform, "Value");
    }

    /// <summary>A day of the daily reward: its "Content" (icons and amounts, copied into the claimed pop-up) and its rewards.</summary>
    static DailyRewardItem Day(Transform parent, int day, DayChest chest, params (Reward type, int amount)[] rewards)
    {
        // The day's object is named Day1 to Day7 and carries the DailyRewardItem itself.
        var item = Child<DailyRewardItem>(parent, "Day" + day);
        item.day = day;
        item.chestType = chest;
        item.background = item.gameObject.AddComponent<Image>();
        item.dayText = Text(item.transform, "DayText");
        item.content = Child(item.transform, "Content");
        item.rewards = new List<DailyRewardRewards>();
        // Maps Silver to "Basic Chest" and Golden to "Power Chest", and any other value to "Ultra
        // Chest". The term is used only for chest rewards. For example, day 3 (Silver) gets "Basic
        // Chest" and day 7 (Legendary) gets "Ultra Chest".
        string chestTerm = chest == DayChest.Silver ? "Basic Chest" : chest == DayChest.Golden ? "Power Chest" : "Ultra Chest";
        foreach (var (type, amount) in rewards)
        {
            item.rewards.Add(new DailyRewardRewards { rewardType = type, rewardAmount = amount });
            // Each reward adds an icon named after its type, such as "CoinIcon" or "ChestIcon".
            Child<Image>(item.content.transform, type + "Icon");
            // Chests get a localized name. Other rewards get an amount text, for example day 1
            // makes "CoinAmount" showing "x100".
            if (type == Reward.Chest) Localized(item.content.transform, "ChestName", chestTerm);
            else Text(item.content.transform, type + "Amount", "x" + amount);
        }
        // The disable layer and check mark both start hidden.
        item.disableLayer = Child(item.transform, "DisableLayer", false);
        item.checkMark = Child(item.transform, "CheckMark", false);
        // Add fills only the components on the pop-up root, so day items, as children, are filled
        // here.
        SceneFiller.Fill(item);
        return item;
    }

    static ScrollRect List(Transform parent, out Transform content)
    {
        var scroll = Child<ScrollRect>(parent, "Scroll");
        // The occlusion component goes on the scroll object itself.
        scroll.gameObject.AddComponent<UnityEngine.UI.Extensions.UI_ScrollRectOcclusion>();
        content = Child(scroll.transform, "Content").transform;
        return scroll;
    }

    /// <summary>A leaderboard row prefab (its own asset, not a child of the pop-up).</summary>
    static GameObject Row(string name)
    {
        // Made without a parent, so the row stands alone rather than inside the pop-up's
        // hierarchy.
        var row = new GameObject(name).AddComponent<LeaderboardRow>();
        row.rankBG = row.gameObject.AddComponent<Image>();
        row.rowNumber = Text(row.transform, "Rank");
        row.playerUsername = Text(row.transform, "PlayerUsername");
        row.nakamaUsername = Text(row.transform, "NakamaUsername");
        row.level = Text(row.transform, "Level");
        row.towersPower = Text(row.transform, "TowersPower");
        row.score = Text(row.transform, "Score");
        // Fill is called here because the row is not on a pop-up root that Add would fill.
        SceneFiller.Fill(row);
        return row.gameObject;
    }

    /// <summary>Registers the prefab built by build on a new root with a UIPopup; every game component on it is then filled.</summary>
    static void Add(string name, Action<UIPopup> build)
    {
        // The root is built inside the factory given to Register. So the builder runs each time
        // that factory is called, not when Add is called.
        Resources.Register("Popups/" + name, () =>
        {
            var go = new GameObject(name);
            UIPopup popup = go.AddComponent<UIPopup>();
            popup.PopupName = name;
            // The builder adds children in order. That order sets both the Data list indexes and
            // the hierarchy order.
            build(popup);
            foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
                if (c.GetType().Assembly == typeof(GameManager).Assembly) SceneFiller.Fill(c);
            return go;
        });
    }

    static T Add<T>(UIPopup popup) where T : Component { return popup.gameObject.AddComponent<T>(); }

    static GameObject Child(Transform parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale instead of keeping
        // its world placement.
        go.transform.SetParent(parent, false);
        // An object made with active false is hidden from the start but stays in the hierarchy and
        // in any Data list.
        go.SetActive(active);
        return go;
    }

    internal static T Child<T>(Transform parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

    /// <summary>
    /// The text starts empty unless one is given, such as "x100" for a reward amount.
    /// </summary>
    internal static RTLTextMeshPro Text(Transform parent, string name, string text = "")
    {
        var label = Child<RTLTextMeshPro>(parent, name);
        label.text = text;
        return label;
    }

    /// <summary>A text that takes its term's translation each time it shows, as a localized text does.</summary>
    static RTLTextMeshPro Localized(Transform parent, string name, string term)
    {
        RTLTextMeshPro label = Text(parent, name);
        // The term is set right after the component is added.
        label.gameObject.AddComponent<LocalizedText>().term = term;
        return label;
    }

    /// <summary>
    /// Labels are parented to the root unless a parent is given. Their index in Data.Labels follows
    /// the order of Label calls.
    /// </summary>
    static void Label(UIPopup p, string name, Transform parent = null) { p.Data.Labels.Add(Text(parent ?? p.transform, name).gameObject); }

    static void DataImage(UIPopup p, string name, bool active = true)
    {
        // The image is added to Data.Images whether active or not, so the indexes stay fixed.
        var image = Child<Image>(p.transform, name);
        image.gameObject.SetActive(active);
        p.Data.Images.Add(image);
    }

    /// <summary>A button as Doozy makes one (a UIButton on a UI Button with its image); a tap runs target.method(arg).</summary>
    static UIButton Button(Transform parent, string name, Object target = null, string method = null, string arg = null, bool active = true)
    {
        GameObject go = Child(parent, name, active);
        // The Image doubles as the Button's target graphic, which is why callers can fetch either
        // component from the returned object.
        go.AddComponent<Button>().targetGraphic = go.AddComponent<Image>();
        var button = go.AddComponent<UIButton>();
        // Without a target no listener is added. Data buttons are left this way.
        if (target != null) button.OnClick.AddPersistentListener(target, method, arg);
        return button;
    }

    static UIButton DataButton(UIPopup p, string name, bool active = true)
    {
        // The button is placed under the pop-up root and added to Data.Buttons in call order.
        UIButton button = Button(p.transform, name, active: active);
        p.Data.Buttons.Add(button);
        return button;
    }

    /// <summary>
    /// The close button calls the pop-up's Hide with "False", as the other hiding buttons do.
    /// </summary>
    static void Close(UIPopup p) { Button(p.transform, "ButtonClose", p, "Hide", "False"); }

    static void On(UIPopup p, Object target, string onShow, string onHide = null)
    {
        // A null method name skips that event, so a caller can wire only show or only hide.
        if (onShow != null) p.OnShow.AddPersistentListener(target, onShow);
        if (onHide != null) p.OnHide.AddPersistentListener(target, onHide);
    }

    /// <summary>Play pauses while the pop-up shows and resumes when it hides (GameManager.ResumePlay checks the others).</summary>
    static void PausePlay(UIPopup p)
    {
        // The GameActions on the root is told its own object and wired to pause on show and resume
        // on hide.
        var actions = Add<GameActions>(p);
        actions.thisObject = p.gameObject;
        On(p, actions, "PauseGamePlay", "ResumeGamePlay");
    }

    /// <summary>The same for a view over play (cards, shop, chest open and result).</summary>
    internal static void PausePlay(UIView view)
    {
        // Same wiring as for pop-ups, but on the view's own object and events.
        var actions = view.gameObject.AddComponent<GameActions>();
        actions.thisObject = view.gameObject;
        view.OnShow.AddPersistentListener(actions, "PauseGamePlay");
        view.OnHide.AddPersistentListener(actions, "ResumeGamePlay");
    }
}

/// <summary>A chest info pop-up's buy button: a prefab cannot point at the scene's ChestManager, so it points here and
/// this buys the chest with gems.</summary>
public class ChestInfoPopupBuy : MonoBehaviour
{
    public Chest.ChestType chestType;

    public void Buy()
    {
        // Any type other than Basic and Power buys the Ultra chest. The false argument is passed
        // on as it is.
        if (chestType == Chest.ChestType.Basic) ChestManager.Instance.BasicChest(false);
        else if (chestType == Chest.ChestType.Power) ChestManager.Instance.PowerChest(false);
        else ChestManager.Instance.UltraChest(false);
    }
}

/// <summary>I2's localized text on a prefab's label: sets the label to its term in the chosen language when it shows.</summary>
public class LocalizedText : MonoBehaviour
{
    public string term;

    /// <summary>
    /// Runs on every enable, so the text is translated again each time the label shows. The label
    /// is an RTLTextMeshPro, which derives from TMP_Text.
    /// </summary>
    void OnEnable() { GetComponent<TMP_Text>().text = LocalizationManager.GetTranslation(term); }
}
