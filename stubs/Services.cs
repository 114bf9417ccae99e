// Stand-ins for the services that are not rebuilt: the ad network (AdManager), the native alert
// (EtcManager) and the app store's billing (AppStore), which answers unpaid unless a test's own call
// sets it to answer paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdManager
{
    public static void DestroyAds()
    {
        Debug.Log("Ads taken off the screen");
    }
}

public static class EtcManager
{
    public static void ShowAlert(string title, string message, string buttonText)
    {
        Debug.Log("Alert: " + title + " - " + message + " [" + buttonText + "]");
    }
}

public class AppStoreProduct
{
    public string m_productId;
    public string m_title;
    public string m_price;
}

public static class AppStore
{
    private static string[,] s_catalogue = {
        { "remove_ads", "Remove Ads", "$1.99" },
        { "points_5000", "5,000 Tech Points", "$0.99" },
        { "points_40000", "40,000 Tech Points", "$4.99" },
        { "points_120000", "120,000 Tech Points", "$9.99" },
        { "points_300000", "300,000 Tech Points", "$19.99" },
    };
    private static bool s_answersPaid = false;
    private static List<string> s_restorable = new List<string>();

    /// <summary>
    /// For tests alone: makes purchases go through.
    /// </summary>
    public static void SetAnswersPaid(bool paid)
    {
        s_answersPaid = paid;
    }

    /// <summary>
    /// The catalogue's products among the ids asked for, in the catalogue's order.
    /// </summary>
    public static AppStoreProduct[] RequestProducts(string[] productIds)
    {
        List<AppStoreProduct> products = new List<AppStoreProduct>();
        for (int index = 0; index < s_catalogue.GetLength(0); index++)
            if (Array.IndexOf(productIds, s_catalogue[index, 0]) >= 0)
                products.Add(new AppStoreProduct { m_productId = s_catalogue[index, 0], m_title = s_catalogue[index, 1], m_price = s_catalogue[index, 2] });
        return products.ToArray();
    }

    /// <summary>
    /// True when paid; a paid remove_ads can be restored later.
    /// </summary>
    public static bool Purchase(string productId)
    {
        if (s_answersPaid && "remove_ads" == productId)
            s_restorable.Add(productId);
        return s_answersPaid;
    }

    /// <summary>
    /// Finds nothing unless set to answer paid.
    /// </summary>
    public static string[] RestoreTransactions()
    {
        return s_answersPaid ? s_restorable.ToArray() : new string[0];
    }
}
