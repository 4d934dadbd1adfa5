using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app billing through Unity Purchasing: loads the products and their prices from the store and
/// buys a product. The success callback runs only when the store reports the purchase processed.
/// </summary>
public class IABManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The products the game sells. Products and the store ids follow this order, and the special
    /// offers store a product as its integer value, so the order must not change.
    /// </summary>
    public enum ProductEnum
    {
        Package1,
        Package2,
        Package3,
        Package4,
        Package5,
        Package6,
        Package1Discounted,
        Package2Discounted,
        Package3Discounted,
        Package4Discounted,
        Package5Discounted,
        Package6Discounted,
        StarterPack,
        skip2,
        skip3,
        skip4
    }

    /// <summary>
    /// One store product: its id in the store and its localized price text.
    /// </summary>
    public class IABProduct
    {
        public string productId;
        public string priceStr;
    }

    public static IABManager instance;

    /// <summary>
    /// Indexed by the ProductEnum value; filled when the store has answered.
    /// </summary>
    [HideInInspector]
    public List<IABProduct> Products = new List<IABProduct>();
    [HideInInspector]
    public Dictionary<ProductEnum, string> priceList = new Dictionary<ProductEnum, string>();
    [HideInInspector]
    public bool IABInitialized;
    [HideInInspector]
    public bool IsPricesLoaded;

    public event Action IABInitializedEvent;
    /// <summary>
    /// A plain field: the shop sets its own handler here.
    /// </summary>
    public Action PriceListLoadedEvent;

    private IStoreController storeController;
    private bool initializing;
    private Action<ProductEnum> purchaseCallback;
    private ProductEnum purchasingProduct;

    void Awake()
    {
        // Kept across scenes, so the scenes that read instance in Awake find it already set.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        GooglePlayIABInitialize();
    }

    /// <summary>
    /// The store id of a product is its enum name.
    /// </summary>
    public static string GetProductId(ProductEnum product)
    {
        return product.ToString();
    }

    /// <summary>
    /// Connects to the store once; later calls, such as one on every shop opening, do nothing
    /// while it is connecting or connected.
    /// </summary>
    public void GooglePlayIABInitialize()
    {
        if (IABInitialized || initializing)
        {
            return;
        }
        initializing = true;
        ConfigurationBuilder builder = new ConfigurationBuilder();
        foreach (ProductEnum product in Enum.GetValues(typeof(ProductEnum)))
        {
            builder.AddProduct(GetProductId(product), ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller)
    {
        storeController = controller;
        Products.Clear();
        priceList.Clear();
        foreach (ProductEnum product in Enum.GetValues(typeof(ProductEnum)))
        {
            Product storeProduct = controller.products.WithID(GetProductId(product));
            string price = storeProduct != null ? storeProduct.metadata.localizedPriceString : "";
            Products.Add(new IABProduct { productId = GetProductId(product), priceStr = price });
            priceList[product] = price;
        }
        initializing = false;
        IABInitialized = true;
        IsPricesLoaded = true;
        Debug.Log("IAB initialized with " + Products.Count + " products");

        if (IABInitializedEvent != null)
        {
            IABInitializedEvent();
        }
        if (PriceListLoadedEvent != null)
        {
            PriceListLoadedEvent();
        }
    }

    /// <summary>
    /// Asks the store to buy the product; onSuccess gets the product once the store has processed
    /// the payment. Before the store is connected nothing is bought and the connection is retried;
    /// while another purchase waits for the store's answer nothing is bought either.
    /// </summary>
    public void Purchase(Action<ProductEnum> onSuccess, ProductEnum product)
    {
        if (!IABInitialized)
        {
            Debug.Log("IAB purchase of " + product + " before the store is initialized");
            GooglePlayIABInitialize();
            return;
        }
        if (purchaseCallback != null)
        {
            Debug.Log("IAB purchase of " + product + " while " + purchasingProduct + " is pending");
            return;
        }
        purchaseCallback = onSuccess;
        purchasingProduct = product;
        storeController.InitiatePurchase(GetProductId(product));
    }

    public void ProcessPurchase(Product product)
    {
        Debug.Log("IAB purchase processed: " + product.definition.id);
        // A paying player gets no more special offers (UIManager.CheckForSpecialOffer).
        PlayerPrefsManager.Instance.FirstPurchase = true;
        if (purchaseCallback != null && product.definition.id == GetProductId(purchasingProduct))
        {
            Action<ProductEnum> callback = purchaseCallback;
            purchaseCallback = null;
            callback(purchasingProduct);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("IAB purchase failed: " + product.definition.id + " " + reason);
        purchaseCallback = null;
    }
}
