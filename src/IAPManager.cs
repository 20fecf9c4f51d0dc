/*
 * Game-side purchase handler that mostly forwards to IAPManager_Template and supplies the reward
 * rules. A completed purchase grants coins through an animated currency update, may set the no-ads
 * flag, saves the profile and sets IAPMarketManager.IAPGotten. The share entry does not go through
 * the store: FakeIAPClicked shares text and hands the reward to the profile.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class IAPManager : IAPManager_Template {

	public override void Awake () {
        base.Awake();
	}

    private void Start()
    {

    }


    #region Overrides
    public override void InitializePurchasing()
    {
        base.InitializePurchasing();
    }
    public override void Purchase(string Product)
    {
        base.Purchase(Product);
    }

    public override void Purchase(Product product) {
        base.Purchase(product);
    }

    /// <summary>
    /// Returns false once the profile already has NoAds, so PurchaseComplete only ever turns the
    /// flag on. Any of the three coin packs counts as removing ads, while FBShare and unknown ids
    /// do not.
    /// </summary>
    public override bool ContainsNoAds(String productID){
        if (GameFlow_Template.i.Profile.NoAds)
            return false;

        //This is quick method
        switch (productID)
        {
            case (IAPIds.Buy120Coins): return true;
            case (IAPIds.Buy1100Coins): return true;
            case (IAPIds.Buy5200Coins): return true;
        }
        return false;
    }

    /// <summary>
    /// Maps a product key to the coins it grants. For example, Buy1100Coins gives 6000, while an
    /// unknown id gives 0, which PurchaseComplete still passes on as the amount.
    /// </summary>
    public override int AmountOfCoinsGained(string product)
    {
        switch (product) { 
            case IAPIds.Buy5200Coins:
                return 30000;
            case IAPIds.Buy120Coins:
                return 500;
            case IAPIds.Buy1100Coins:
                return 6000;
            case IAPIds.FBShare:
                return 100;
        }
        return 0;
    }

    protected override void FakeIAPClicked(String Product)
    {
        switch (Product) {
            case IAPIds.FBShare:
                Share.DoShareTEXT();

                // The last clicked IAP button is the start point of the reward animation. When
                // there is no such button, the flag is false and Vector3.zero is passed instead.
                Boolean originExists = LastIAPButtonClickedByPlayer != null;
                Vector3? origin = originExists ? (Vector3?)LastIAPButtonClickedByPlayer.position : null;

                //Comprobamos si es la primera vez o no.
                if (GameFlow_Template.i.Profile.FirstTimeShare == false)
                    SoundSystem.i.PlayClipAlias("collectCoins");

                // The sound check runs before Shared because Shared sets FirstTimeShare, so the
                // sound plays only on the first share, which is also the only share that gets a
                // reward.
                GameFlow_Template.i.Profile.Shared(originExists, origin ?? Vector3.zero);

                break;
        }
    }

    public override void PurchaseComplete(String ProductName, Product product)
    {
        //Comprobamos si el player hizo la compra y donde
        Boolean originExists = LastIAPButtonClickedByPlayer != null;
        Vector3? origin = originExists ? (Vector3?)LastIAPButtonClickedByPlayer.position : null;

        QuestManager_Template.i.ValidateAllConditions("SHOP");

        //Conseguimos cuanta cantidad de oro le corresponde al usuario
        Int32 result = AmountOfCoinsGained(ProductName);

        //Le editamos el oro con animaciones y sin colocarlo dentro del dictionario local del currencymanager
        CurrencyManager_Template.i.AddCurrency_UpdateUIAnimate(
            "Money",
            result,
            originExists,
            origin,
            null,
            "singlecoin",
            true,
            0.5F,
            CurrencyUIFinished);
        
        //SONIDO! xD 
        if (originExists)
            SoundSystem.i.PlayClipAlias("collectCoins");


        //Cambiamos la variable de no ads localmente
        if (GameFlow_Template.i.Profile.NoAds == false)
            GameFlow_Template.i.Profile.NoAds = ContainsNoAds(ProductName);

        //Guardamos toda la informacion
        GameFlow_Template.i.Profile.Save();

        //Para decirle al GA que hay mercaddo disponible
        IAPMarketManager.IAPGotten = true;
    }
    /// <summary>
    /// Passed as the finish callback of the currency animation. The event's handlers are read at
    /// that call, so handlers added afterwards are not run for that purchase.
    /// </summary>
    public event Action CurrencyUIFinished;
    public override void PurchaseFailed(String ProductName, PurchaseFailureReasonIAP r)
    {
        OnPurchaseFailedEvent?.Invoke(ProductName, r);
    }
    public event Action<string, PurchaseFailureReasonIAP> OnPurchaseFailedEvent;

    public override void RestorePurchases()
    {
        base.RestorePurchases();
    }
    #endregion



}
