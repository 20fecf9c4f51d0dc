/*
 * Sells the products of IAPIds through Unity Purchasing. The store products are registered when the
 * manager wakes (if the game uses purchases); Purchase starts a store purchase, or, for a product
 * that is no store product (sharing), runs the game's FakeIAPClicked. The store's answers come back
 * as PurchaseComplete / PurchaseFailed with the game's product name.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public abstract class IAPManager_Template : MonoBehaviour, IStoreListener
{
    static IAPManager_Template _i;
    public static IAPManager_Template i
    {
        get
        {
            if (_i == null) _i = FindObjectOfType<IAPManager_Template>();
            return _i;
        }
    }

    /// <summary>
    /// The button the player bought from; the coins fly from it. Null when the purchase did not
    /// start from a button.
    /// </summary>
    public static Transform LastIAPButtonClickedByPlayer;

    IStoreController controller;
    IExtensionProvider extensions;

    public bool UseIAP
    {
        get { return EconomySettings.Get.UseIAP; }
    }

    public bool isInitialized
    {
        get { return controller != null && extensions != null; }
    }

    public virtual void Awake()
    {
        if (_i != null && _i != this)
        {
            Destroy(gameObject);
            return;
        }
        _i = this;
        DontDestroyOnLoad(gameObject);
        InitializePurchasing();
    }

    public virtual void InitializePurchasing()
    {
        if (!UseIAP || isInitialized) return;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (UnProductedIAP iap in IAPIds.IAPs.Values)
        {
            if (!iap.Fake) builder.AddProduct(iap.ID, iap.Type);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public virtual void Purchase(string Product)
    {
        UnProductedIAP iap;
        if (!IAPIds.IAPs.TryGetValue(Product, out iap))
        {
            Trace.LogError("IAP: Unknown product " + Product);
            return;
        }
        if (iap.Fake)
        {
            FakeIAPClicked(Product);
            return;
        }
        if (!isInitialized)
        {
            Trace.LogWarning("IAP: Store not initialized, cannot buy " + Product);
            PurchaseFailed(Product, PurchaseFailureReasonIAP.PurchasingUnavailable);
            InitializePurchasing();
            return;
        }
        Product product = controller.products.WithID(iap.ID);
        if (product == null)
        {
            PurchaseFailed(Product, PurchaseFailureReasonIAP.ProductUnavailable);
            return;
        }
        Purchase(product);
    }

    public virtual void Purchase(Product product)
    {
        if (!isInitialized)
        {
            PurchaseFailed(NameOf(product), PurchaseFailureReasonIAP.PurchasingUnavailable);
            return;
        }
        Trace.Log("IAP: Buying " + product.definition.id);
        controller.InitiatePurchase(product);
    }

    public virtual void RestorePurchases()
    {
        if (!isInitialized)
        {
            Trace.LogWarning("IAP: Store not initialized, cannot restore purchases");
            return;
        }
        // Restored products come back through ProcessPurchase.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
            Trace.Log("IAP: Restore purchases " + (result ? "finished" : "failed")));
    }

    public abstract bool ContainsNoAds(String productID);
    public abstract int AmountOfCoinsGained(string product);
    protected abstract void FakeIAPClicked(String Product);
    public abstract void PurchaseComplete(String ProductName, Product product);
    public abstract void PurchaseFailed(String ProductName, PurchaseFailureReasonIAP r);

    /// <summary>
    /// The game's name (IAPIds key) of a store product.
    /// </summary>
    static string NameOf(Product product)
    {
        return IAPIds.IAPs.FirstOrDefault(x => x.Value.ID == product.definition.id).Key;
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        Trace.Log("IAP: Initialized");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Trace.LogWarning("IAP: Initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Trace.Log("IAP: Purchase complete: " + e.purchasedProduct.definition.id);
        PurchaseComplete(NameOf(e.purchasedProduct), e.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        PurchaseFailureReasonIAP reason;
        if (!Enum.TryParse(failureReason.ToString(), out reason)) reason = PurchaseFailureReasonIAP.Unknown;
        Trace.LogWarning("IAP: Purchase failed: " + product.definition.id + " (" + reason + ")");
        PurchaseFailed(NameOf(product), reason);
    }
    #endregion
}

/// <summary>
/// One product of IAPIds' table before the store knows it: its store id and type, whether it is a
/// fake product (no store product: the game gives it itself), whether it can be had only once and
/// the check that tells it was had, and the price shown until the store gives one.
/// </summary>
public class UnProductedIAP
{
    public readonly string ID;
    public readonly ProductType Type;
    public readonly bool Fake;
    public readonly bool Unique;
    public readonly Func<bool> AlreadyGotten;
    public readonly string DefaultPrice;

    public UnProductedIAP(string id, ProductType type, bool fake, bool unique, Func<bool> alreadyGotten, string defaultPrice)
    {
        ID = id;
        Type = type;
        Fake = fake;
        Unique = unique;
        AlreadyGotten = alreadyGotten;
        DefaultPrice = defaultPrice;
    }
}

/// <summary>
/// Set once a purchase went through: the player has used the market.
/// </summary>
public static class IAPMarketManager
{
    public static bool IAPGotten;
}
