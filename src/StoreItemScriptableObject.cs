/*
 * Base for store item assets: price and currency are serialized, while StoreItemType is
 * non-serialized and is set by subclass constructors.
 */
using UnityEngine;

public abstract class StoreItemScriptableObject : ScriptableObject
{
    [System.NonSerialized]
    public Constants.StoreItemTypes StoreItemType = default;

    public Constants.CurrencyTypes CurrencyType = default;
    public int Price;

    protected StoreItemScriptableObject() {}
}
