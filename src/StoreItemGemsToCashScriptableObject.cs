/*
 * Store item asset that sells cash for gems; its constructor sets the item type to CashFromGems,
 * because that field is never serialized.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Store Item/Gems to Cash", fileName = "Gems to Cash")]
public class StoreItemGemsToCashScriptableObject : StoreItemScriptableObject
{
    public string ItemName = null;
    public Sprite Sprite = null;
    [Header("Gems To Cash")]
    public int GigsWorthOfCash = 0;


    public StoreItemGemsToCashScriptableObject()
    {
        StoreItemType = Constants.StoreItemTypes.CashFromGems;
    }
}
