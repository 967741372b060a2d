/*
 * A store bundle asset, created from the Store Item/Bundle menu, holding a discount label, records
 * with amounts and text colours; the constructor tags every instance as BundleIAP.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Store Item/Bundle", fileName = "Bundle")]
public class StoreItemBundleScriptableObject : StoreItemIAPScriptableObject
{
    [Header("Bundle")]
    public string Discount;
    public List<StoreItemRecordAndAmount> RecordsAndAmounts;
    public Color PriceTextColor;
    public Color DiscountTextColor;

    public StoreItemBundleScriptableObject()
    {
        StoreItemType = Constants.StoreItemTypes.BundleIAP;
    }
}
