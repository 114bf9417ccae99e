/*
 * Keeps the player's tech points, consumables, commander unlocks, per-tower tech levels and
 * one-time social bonuses. Every purchase goes through SpendTechPoints, which refuses without
 * changing anything when points are short, and every change to points goes through AddTechPoints
 * so the GUI hears the new total. In-app purchases go through AppStore: OpenIAPShop is a coroutine
 * that shows loading for a frame and then lists the products, while bought or restored product ids
 * are turned into rewards by GrantIAPProduct. m_techShopGUI must be set before Start, since Start
 * and every change call it.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps the tech points and what they bought, and tells the store's GUI of every change.
/// </summary>
[Serializable]
public class TechShopManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by tier, each price paid per level: 250, 500 and 1000, so filling all three tiers to
    /// level 3 costs 3 × 1750 = 5250 points.
    /// </summary>
    [NonSerialized]
    public static int[] TOWER_UPGRADE_COSTS = new int[] { 250, 500, 1000 };
    public const int MINOR_LIFE_BOOST_COST = 100;
    public const int MAJOR_LIFE_BOOST_COST = 180;
    public const int TIME_FREEZE_COST = 150;
    public const int COMMANDER_ENERGY_BALL_COST = 1500;
    public const int COMMANDER_MINI_FREEZE_COST = 1500;
    public const int COMMANDER_RESOURCE_BONUS_COST = 1500;
    /// <summary>
    /// Paid once for each social bonus.
    /// </summary>
    private const int SOCIAL_BONUS_POINTS = 1000;

    /// <summary>
    /// The product ids are requested in this order; the shop's items follow the order in which the
    /// products come back.
    /// </summary>
    [NonSerialized]
    private static string[] s_productIds = new string[] {
        TechShopIAPManager.PRODUCT_ID_REMOVE_ADS,
        TechShopIAPManager.PRODUCT_ID_POINTS_5000,
        TechShopIAPManager.PRODUCT_ID_POINTS_40000,
        TechShopIAPManager.PRODUCT_ID_POINTS_120000,
        TechShopIAPManager.PRODUCT_ID_POINTS_300000,
    };

    public TechShopGUI m_techShopGUI;

    /// <summary>
    /// Everything starts at zero or locked; points are gained only through in-app products and the
    /// social bonuses.
    /// </summary>
    private int m_techPoints = 0;
    private int m_minorLifeBoosts = 0;
    private int m_majorLifeBoosts = 0;
    private int m_timeFreezes = 0;
    private bool m_energyBallUnlocked = false;
    private bool m_miniFreezeUnlocked = false;
    private bool m_resourceBonusUnlocked = false;
    /// <summary>
    /// The level, 0 to 3, of each tier of each tower before DisruptionLightning, in TowerType order.
    /// </summary>
    private int[,] m_towerTechLevels = new int[(int)TowerType.DisruptionLightning, 3];
    /// <summary>
    /// Each bonus stays true until it is claimed.
    /// </summary>
    private bool m_facebookBonusAvailable = true;
    private bool m_twitterBonusAvailable = true;

    /// <summary>
    /// Hands the manager to the GUI before any notification can reach it.
    /// </summary>
    public virtual void Start()
    {
        m_techShopGUI.OnInitialize(this);
    }

    public virtual int GetTechPoints()
    {
        return m_techPoints;
    }

    public virtual int GetMinorLifeBoosts()
    {
        return m_minorLifeBoosts;
    }

    public virtual int GetMajorLifeBoosts()
    {
        return m_majorLifeBoosts;
    }

    public virtual int GetTimeFreezes()
    {
        return m_timeFreezes;
    }

    public virtual bool GetCommanderEnergyBallUnlocked()
    {
        return m_energyBallUnlocked;
    }

    public virtual bool GetCommanderMiniFreezeUnlocked()
    {
        return m_miniFreezeUnlocked;
    }

    public virtual bool GetCommanderResourceBonusUnlocked()
    {
        return m_resourceBonusUnlocked;
    }

    /// <summary>
    /// The live table, so the GUI always reads the current levels.
    /// </summary>
    public virtual int[,] GetTowerTechLevels()
    {
        return m_towerTechLevels;
    }

    public virtual bool GetFacebookBonusAvailable()
    {
        return m_facebookBonusAvailable;
    }

    public virtual bool GetTwitterBonusAvailable()
    {
        return m_twitterBonusAvailable;
    }

    /// <summary>
    /// The tier that can be bought next: the first below level 3, or -1 when all are full.
    /// </summary>
    public virtual int GetTowerTechTier(int tower)
    {
        // Tiers fill in order: levels [3, 2, 0] give tier 1, and [3, 3, 3] give -1.
        for (int tier = 0; tier < 3; tier++)
            if (m_towerTechLevels[tower, tier] < 3)
                return tier;
        return -1;
    }

    public virtual void PurchaseTowerUpgrade(TowerType towerType)
    {
        // The tower type's number indexes the first dimension, so a type at or past
        // DisruptionLightning is outside the table and throws.
        int tier = GetTowerTechTier((int)towerType);
        // The -1 test comes first, so the cost table is never indexed with -1. For example, with
        // 600 points and levels [3, 0, 0], tier 1 costs 500, leaving 100 points and levels [3, 1,
        // 0].
        if (-1 == tier || !SpendTechPoints(TOWER_UPGRADE_COSTS[tier]))
            return;
        m_towerTechLevels[(int)towerType, tier]++;
        // The GUI is told after the increment, so it receives the new level, 1 in the example
        // above.
        m_techShopGUI.OnTowerTechLevelUpdated(towerType, tier, m_towerTechLevels[(int)towerType, tier]);
    }

    public virtual void PurchaseMinorLifeBoost()
    {
        // The pre-increment passes the new count: with 250 points, the first boost leaves 150
        // points and a count of 1.
        if (SpendTechPoints(MINOR_LIFE_BOOST_COST))
            m_techShopGUI.OnMinorLifeBoostsUpdated(++m_minorLifeBoosts);
    }

    public virtual void PurchaseMajorLifeBoost()
    {
        if (SpendTechPoints(MAJOR_LIFE_BOOST_COST))
            m_techShopGUI.OnMajorLifeBoostsUpdated(++m_majorLifeBoosts);
    }

    public virtual void PurchaseTimeFreeze()
    {
        if (SpendTechPoints(TIME_FREEZE_COST))
            m_techShopGUI.OnTimeFreezesUpdated(++m_timeFreezes);
    }

    /// <summary>
    /// An ability unlocks once; buying it again changes nothing.
    /// </summary>
    public virtual void PurchaseCommanderEnergyBall()
    {
        // The unlocked test short-circuits, so a second purchase never reaches SpendTechPoints;
        // the assignment sets the flag and passes true to the GUI.
        if (!m_energyBallUnlocked && SpendTechPoints(COMMANDER_ENERGY_BALL_COST))
            m_techShopGUI.OnCommanderEnergyBallUpdated(m_energyBallUnlocked = true);
    }

    public virtual void PurchaseCommanderMiniFreeze()
    {
        if (!m_miniFreezeUnlocked && SpendTechPoints(COMMANDER_MINI_FREEZE_COST))
            m_techShopGUI.OnCommanderMiniFreezeUpdated(m_miniFreezeUnlocked = true);
    }

    public virtual void PurchaseCommanderResourceBonus()
    {
        if (!m_resourceBonusUnlocked && SpendTechPoints(COMMANDER_RESOURCE_BONUS_COST))
            m_techShopGUI.OnCommanderResourceBonusUpdated(m_resourceBonusUnlocked = true);
    }

    /// <summary>
    /// Shows the loading indicator for a frame while the store is asked for the products, then opens
    /// the shop with them.
    /// </summary>
    public virtual IEnumerator OpenIAPShop()
    {
        // Must run as a coroutine: the yield lets a frame pass, so the loading indicator can show
        // before the product request.
        m_techShopGUI.OnShowLoadingProducts();
        yield return null;

        // Each returned product becomes one item holding its id, its title as the name, and its
        // price text.
        AppStoreProduct[] products = AppStore.RequestProducts(s_productIds);
        IAPShopItem[] items = new IAPShopItem[products.Length];
        for (int index = 0; index < products.Length; index++)
        {
            items[index] = new IAPShopItem();
            items[index].m_productId = products[index].m_productId;
            items[index].m_productName = products[index].m_title;
            items[index].m_price = products[index].m_price;
        }
        // Loading is hidden before the items are handed over.
        m_techShopGUI.OnHideLoadingProducts();
        m_techShopGUI.OnIAPShopOpened(items);
    }

    public virtual void PurchaseIAPProduct(string productId)
    {
        // Success grants the product; failure grants nothing and only shows an alert.
        if (AppStore.Purchase(productId))
            GrantIAPProduct(productId);
        else
            m_techShopGUI.OnShowAlert("Purchase Failed", "The purchase was not completed.", "OK");
    }

    public virtual void RestoreIAPTransactions()
    {
        // Each restored id is granted the same way as a fresh purchase.
        string[] restored = AppStore.RestoreTransactions();
        foreach (string productId in restored)
            GrantIAPProduct(productId);
        // The alert appears only when nothing was restored.
        if (0 == restored.Length)
            m_techShopGUI.OnShowAlert("Restore", "No earlier purchases were found.", "OK");
    }

    public virtual void LikeOnFacebook()
    {
        // The page opens on every call, but the points are paid only the first time.
        Application.OpenURL("http://www.facebook.com/");
        if (!m_facebookBonusAvailable)
            return;
        m_facebookBonusAvailable = false;
        AddTechPoints(SOCIAL_BONUS_POINTS);
        m_techShopGUI.OnFacebookBonusUpdated(false);
    }

    public virtual void TweetPromoMessage()
    {
        // Same as the Facebook bonus: the page opens every time, but points are paid only once.
        Application.OpenURL("http://twitter.com/");
        if (!m_twitterBonusAvailable)
            return;
        m_twitterBonusAvailable = false;
        AddTechPoints(SOCIAL_BONUS_POINTS);
        m_techShopGUI.OnTwitterBonusUpdated(false);
    }

    /// <summary>
    /// Remove ads is kept in PersistentData; the points products carry their amount in their id, e.g.
    /// "points_5000".
    /// </summary>
    private void GrantIAPProduct(string productId)
    {
        // For "points_40000", the first '_' is at 6, so Substring(7) gives "40000" and 40000
        // points are added. Any id other than remove_ads must be digits after its first
        // underscore, or int.Parse throws.
        if (TechShopIAPManager.PRODUCT_ID_REMOVE_ADS == productId)
            PersistentData.GetInstance().SetAdsRemoved(true);
        else
            AddTechPoints(int.Parse(productId.Substring(productId.IndexOf('_') + 1)));
    }

    /// <summary>
    /// False, with nothing spent, when the points fall short.
    /// </summary>
    private bool SpendTechPoints(int cost)
    {
        // A cost equal to the points is allowed: 100 points buys a 100-point boost and leaves 0.
        if (cost > m_techPoints)
            return false;
        AddTechPoints(-cost);
        return true;
    }

    private void AddTechPoints(int amount)
    {
        // Spends arrive here as negative amounts, so the GUI gets the new total after every gain
        // and every purchase.
        m_techPoints += amount;
        m_techShopGUI.OnTechPointsUpdated(m_techPoints);
    }
}
