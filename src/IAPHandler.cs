using System.Collections.Generic;
using Billing;
using UnityEngine;

/// <summary>
/// The store's in-app products and bundles, bought through the billing service.
/// </summary>
public class IAPHandler : Singleton<IAPHandler>
{
    [SerializeField] private List<StoreItemIAPScriptableObject> _iapProducts;
    [SerializeField] private List<StoreItemIAPScriptableObject> _iapBundles;

    public List<StoreItemIAPScriptableObject> IapProducts => _iapProducts;
    public List<StoreItemIAPScriptableObject> IapBundles => _iapBundles;

    public string GetLocalizedPriceForProductId(string productId)
    {
        return BillingService.GetLocalizedPrice(productId);
    }

    /// <summary>
    /// Grants the product only when billing reports it paid.
    /// </summary>
    public void BuyProduct(StoreItemIAPScriptableObject product)
    {
        if (BillingService.Purchase(product.ProductID))
        {
            Singleton<GameDataHandler>.Instance.IapPurchasedSuccessfully(product);
        }
    }
}
