using System;

/// <summary>
/// A product of the in-app shop as the store names and prices it.
/// </summary>
[Serializable]
public class IAPShopItem
{
    public string m_productId;
    public string m_productName;
    public string m_price;
}
