/*
 * Store item asset for an in-app purchase that grants gems, with a separate iOS product ID; its
 * constructor sets the type to GemsFromIAP.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Store Item/IAP", fileName = "IAP")]
public class StoreItemIAPScriptableObject : StoreItemScriptableObject
{
    public string ItemName = null;
    public Sprite Sprite = null;
    [Header("IAP")]
    public string ProductID = null;
    public string IosProductID = null;
    public int AmountOfGems = 0;

    public StoreItemIAPScriptableObject()
    {
        StoreItemType = Constants.StoreItemTypes.GemsFromIAP;
    }
}
