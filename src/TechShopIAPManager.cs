using System;

/// <summary>
/// The ids of the products sold in the in-app shop.
/// </summary>
public class TechShopIAPManager
{
    public const string PRODUCT_ID_REMOVE_ADS = "remove_ads";
    public const string PRODUCT_ID_POINTS_5000 = "points_5000";
    public const string PRODUCT_ID_POINTS_40000 = "points_40000";
    public const string PRODUCT_ID_POINTS_120000 = "points_120000";
    public const string PRODUCT_ID_POINTS_300000 = "points_300000";
}
