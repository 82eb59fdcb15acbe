/*
 * Unity IAP wiring. initialise registers two non-consumable products, three special offers and the
 * coin and DNA packs, then starts UnityPurchasing, which later calls OnInitialized to store the
 * controller and extensions. Until that call, getItemPrice answers "..." and startPurchase and
 * restorePurchases do nothing. A purchase started from a shop button records that button in
 * sources. The store then calls ProcessPurchase, which grants the product by id, logs it, adds its
 * price to the IAP_SPENT total and completes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

// Store purchases: registers the products, starts purchases and grants what a completed one is for.
public class IAPManager : Singleton<IAPManager>, IStoreListener
{
    private IStoreController controller;
    private IExtensionProvider extensions;
    /// <summary>
    /// The last button used for each product id; a later purchase of the same id replaces it, and
    /// the shown code never removes entries.
    /// </summary>
    private readonly Dictionary<string, InAppPurchase> sources = new Dictionary<string, InAppPurchase>();

    // The coin and DNA packs of the shop's InAppPurchase buttons: product id, coins (true) or DNA, amount.
    private static readonly Dictionary<string, KeyValuePair<bool, int>> packs = new Dictionary<string, KeyValuePair<bool, int>> {
        { "coins1", new KeyValuePair<bool, int>(true, 500) },
        { "coins2", new KeyValuePair<bool, int>(true, 1500) },
        { "dna1", new KeyValuePair<bool, int>(false, 2000) },
        { "dna2", new KeyValuePair<bool, int>(false, 6000) }
    };

    public void initialise()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("sandbox", ProductType.NonConsumable);
        builder.AddProduct("missionsunlock", ProductType.NonConsumable);
        // Registers specialoffer1 to specialoffer3. ProcessPurchase parses the digit back out, so
        // specialoffer2 gives offer 2.
        for (int i = 1; i <= 3; i++)
        {
            builder.AddProduct("specialoffer" + i, ProductType.Consumable);
        }
        foreach (string id in packs.Keys)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public string getItemPrice(string productId)
    {
        // WithID gives null for an id not registered in initialise, which also shows as "...".
        Product product = controller == null ? null : controller.products.WithID(productId);
        return product == null ? "..." : product.metadata.localizedPriceString;
    }

    public void startPurchase(string productId, InAppPurchase source = null)
    {
        if (controller != null)
        {
            sources[productId] = source;
            controller.InitiatePurchase(productId);
        }
    }

    public void restorePurchases()
    {
        if (extensions != null)
        {
            // The restore outcome is ignored here; restored products arrive through
            // ProcessPurchase.
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => { });
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string id = e.purchasedProduct.definition.id;
        if (id == "sandbox")
        {
            mSandboxDetailController.unlockSandbox();
        }
        else if (id == "missionsunlock")
        {
            PlayerPrefs.SetInt("unlockedall", 111);
        }
        else if (id.StartsWith("specialoffer"))
        {
            Singleton<SpecialOffersManager>.Instance.offerPurchased(int.Parse(id.Substring("specialoffer".Length)));
        }
        else if (packs.ContainsKey(id))
        {
            grantPack(packs[id].Key, packs[id].Value, sources.ContainsKey(id) ? sources[id] : null);
        }
        Singleton<AnalyticsManager>.Instance.logIAP(e);
        PersistedValue spent = new PersistedValue(PersistedKey.IAP_SPENT, 0);
        // Adds the price in hundredths, rounded: a localized price of 4.99 adds 499. An id that
        // matches no branch above is still logged and counted.
        spent.setValue(spent.getValue() + (int)Math.Round(e.purchasedProduct.metadata.localizedPrice * 100));
        // Complete tells the store the purchase is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    // While its button is still shown the pack flies from it to the top bar, which credits it on landing.
    private void grantPack(bool coinsOrDna, int amount, InAppPurchase source)
    {
        // With no button, a button that is no longer active, or no top bar, the amount goes
        // straight to CurrencyManager.
        if (source != null && source.isStillActive && TopBarController.Instance != null)
        {
            TopBarController.Instance.showCurrencyDrop(coinsOrDna, amount, source.getRect());
        }
        else if (coinsOrDna)
        {
            Singleton<CurrencyManager>.Instance.AddCoins(amount);
        }
        else
        {
            Singleton<CurrencyManager>.Instance.AddDNA(amount);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
    }
}
