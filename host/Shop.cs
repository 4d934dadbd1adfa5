// The shop in the Area scenes: the shop view with its ShopManager (gem packages with their store prices, the one-time
// discounted packages, gems to coins), its special-offer section and the main view's shop button and offer icon; and
// the shop's special-offer box prefab (UIManager.shopSpecialOfferBoxPrefab). Art is blank.
using Doozy.Engine.UI;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Shop
{
    /// <summary>Builds the shop into the master canvas; the UIManager of the scene gets the offer box prefab.</summary>
    public static void Build(MasterCanvasUIManager master)
    {
        UIView view = master.shopView;
        Transform shop = view.transform;
        // In the view (the chests' build may have made it already): it starts on each opening (OnEnable), and the
        // view's hide restores the sections.
        ShopManager manager = view.GetComponentInChildren<ShopManager>(true) ?? Game.Make<ShopManager>("ShopManager", shop);
        view.OnHide.AddPersistentListener(manager, "OnHideView");
        Popups.PausePlay(view);
        master.shopViewScrollRect = Game.Make<ScrollRect>("Scroll", shop);
        view.gameObject.AddComponent<ScrollViewHelper>().scrollRect = master.shopViewScrollRect;
        master.shopGemAmountIcon = Game.Make<Image>("ShopGemIcon", shop).gameObject;
        master.shopCoinAmountIcon = Game.Make<Image>("ShopCoinIcon", shop).gameObject;

        master.shopViewButton = Game.Make<Button>("ShopButton", master.mainView.transform);
        master.shopViewButton.onClick.AddPersistentListener(view, "Show");
        Game.Make<Button>("ShopCloseButton", shop).onClick.AddPersistentListener(view, "Hide");

        master.specialOfferIcon = Game.Make<Image>("SpecialOfferIcon", master.mainView.transform);
        Button icon = master.specialOfferIcon.gameObject.AddComponent<Button>();
        icon.targetGraphic = master.specialOfferIcon;
        icon.onClick.AddPersistentListener(master, "onSpecialOfferIconClicked");
        master.specialOfferTimer = Game.Label("SpecialOfferTimer", master.specialOfferIcon.transform);
        master.specialOfferIcon.gameObject.SetActive(false);
        master.shopSpecialOfferSection = Game.Make<Transform>("SpecialOfferSection", shop);
        master.shopSpecialOfferBody = Game.Make<Transform>("Body", master.shopSpecialOfferSection);
        master.shopSpecialOfferSection.gameObject.SetActive(false);

        // Gem packages: the normal ones ("On") and the one-time discounted ones ("Off"). The scene offers the discount on
        // packages 4 to 6 (MasterCanvasUIManager checks those at start); buttons 1 to 3 start hidden.
        master.shopDiscountedPackageSection = Game.Make<Transform>("DiscountedPackages", shop);
        Transform packages = Game.Make<Transform>("GemPackages", shop);
        var on = new Button[6];
        var off = new Button[6];
        var prices = new RTLTextMeshPro[6];
        for (int i = 0; i < 6; i++)
        {
            int n = i + 1;
            on[i] = ShopButton(packages, "Package" + n, manager, "PurchasePackage" + n);
            prices[i] = Game.Label("Package" + n + "Price", on[i].transform);
            off[i] = ShopButton(master.shopDiscountedPackageSection, "DiscountedPackage" + n, manager, "PurchaseDiscountedPackage" + n);
            off[i].gameObject.SetActive(n > 3);
        }
        manager.gemButton1 = on[0]; manager.gemButton2 = on[1]; manager.gemButton3 = on[2];
        manager.gemButton4 = on[3]; manager.gemButton5 = on[4]; manager.gemButton6 = on[5];
        manager.gemButton1Off = off[0]; manager.gemButton2Off = off[1]; manager.gemButton3Off = off[2];
        manager.gemButton4Off = off[3]; manager.gemButton5Off = off[4]; manager.gemButton6Off = off[5];
        master.discountedPackage1Button = off[0].gameObject; master.discountedPackage2Button = off[1].gameObject;
        master.discountedPackage3Button = off[2].gameObject; master.discountedPackage4Button = off[3].gameObject;
        master.discountedPackage5Button = off[4].gameObject; master.discountedPackage6Button = off[5].gameObject;
        manager.package1PriceText = prices[0]; manager.package2PriceText = prices[1]; manager.package3PriceText = prices[2];
        manager.package4PriceText = prices[3]; manager.package5PriceText = prices[4]; manager.package6PriceText = prices[5];

        Transform coins = Game.Make<Transform>("GemToCoin", shop);
        manager.gem2Coin1Button = ShopButton(coins, "GemToCoin1", manager, "ConvertGemToCoin1");
        manager.gem2Coin2Button = ShopButton(coins, "GemToCoin2", manager, "ConvertGemToCoin2");
        manager.gem2Coin3Button = ShopButton(coins, "GemToCoin3", manager, "ConvertGemToCoin3");

        Object.FindObjectOfType<UIManager>().shopSpecialOfferBoxPrefab = Resources.Register("Prefabs/UI/ShopSpecialOfferBox", OfferBox);
    }

    static Button ShopButton(Transform parent, string name, ShopManager manager, string method)
    {
        Button button = Game.Make<Button>(name, parent);
        button.onClick.AddPersistentListener(manager, method);
        return button;
    }

    /// <summary>The shop's box for one offer: the offer pop-up's content without a UIPopup (it hides itself at the end).</summary>
    static GameObject OfferBox()
    {
        var go = new GameObject("ShopSpecialOfferBox");
        Popups.Offer(go.AddComponent<SpecialOfferPopup>(), go.transform);
        return go;
    }
}
