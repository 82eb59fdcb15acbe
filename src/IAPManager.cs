using System;
using UnityEngine;
using UnityEngine.Purchasing;

// Store purchases: registers the products, starts purchases and grants what a completed one is for.
public class IAPManager : Singleton<IAPManager>, IStoreListener
{
    private IStoreController controller;
    private IExtensionProvider extensions;

    public void initialise()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("sandbox", ProductType.NonConsumable);
        builder.AddProduct("missionsunlock", ProductType.NonConsumable);
        for (int i = 1; i <= 3; i++)
        {
            builder.AddProduct("specialoffer" + i, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public string getItemPrice(string productId)
    {
        Product product = controller == null ? null : controller.products.WithID(productId);
        return product == null ? "..." : product.metadata.localizedPriceString;
    }

    public void startPurchase(string productId, InAppPurchase source = null)
    {
        if (controller != null)
        {
            controller.InitiatePurchase(productId);
        }
    }

    public void restorePurchases()
    {
        if (extensions != null)
        {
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
        Singleton<AnalyticsManager>.Instance.logIAP(e);
        PersistedValue spent = new PersistedValue(PersistedKey.IAP_SPENT, 0);
        spent.setValue(spent.getValue() + (int)Math.Round(e.purchasedProduct.metadata.localizedPrice * 100));
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
    }
}
