/*
 * Declares every screen action and notification of the tech store as abstract, so a concrete GUI
 * supplies them; the manager reference is the only state kept here. The parameterless button
 * handlers can be called by name through a button's methodToInvoke, which is how Program wires the
 * store's buttons and IAP buttons.
 */
using System;
using UnityEngine;

/// <summary>
/// The tech store's screen. TechShopManager hands itself over through OnInitialize, then reports every
/// change through the On... methods.
/// </summary>
[Serializable]
public abstract class TechShopGUI : MonoBehaviour
{
    /// <summary>
    /// Stays null until TechShopManager.Start calls OnInitialize.
    /// </summary>
    public TechShopManager m_shopManager;

    public virtual void OnInitialize(TechShopManager shopManager)
    {
        m_shopManager = shopManager;
    }

    public abstract void DisplayTechShop();
    public abstract void HideTechShop();
    public abstract void DisplayIAPShop();
    public abstract void BackToMainMenu();
    public abstract void BackToTechShop();
    public abstract void ResetSelectedTier();
    public abstract void UpdateTowerTechLevels();
    public abstract void UpdateUpgradeLabels(int cost, bool overrideToDisabled);
    public abstract void UpdateForOtherStoreItem();
    public abstract void DisplayTowerRanks();
    public abstract void UpdateSelectedItem();
    public abstract void TowerBackwardButton();
    public abstract void TowerForwardButton();
    public abstract void UpgradeButton();
    public abstract void SelectRankOne();
    public abstract void SelectRankTwo();
    public abstract void SelectRankThree();
    /// <summary>
    /// The "IAP" names match what Program.MakeParts builds from IAPButton fields named "m_iap...",
    /// so those buttons wire to these methods.
    /// </summary>
    public abstract void IAP5000PointsButton();
    public abstract void IAP40000PointsButton();
    public abstract void IAP120000PointsButton();
    public abstract void IAP300000PointsButton();
    public abstract void IAPRemoveAdsButton();
    public abstract void IAPRestoreButton();
    public abstract void OnTechPointsUpdated(int availableTechPoints);
    public abstract void OnMinorLifeBoostsUpdated(int minorLifeBoosts);
    public abstract void OnMajorLifeBoostsUpdated(int majorLifeBoosts);
    public abstract void OnTimeFreezesUpdated(int timeFreezes);
    public abstract void OnCommanderEnergyBallUpdated(bool isAvailable);
    public abstract void OnCommanderMiniFreezeUpdated(bool isAvailable);
    public abstract void OnCommanderResourceBonusUpdated(bool isAvailable);
    /// <summary>
    /// TechShopManager sends a tier of 0 to 2 and the level just reached, 1 to 3.
    /// </summary>
    public abstract void OnTowerTechLevelUpdated(TowerType towerType, int techTier, int techLevel);
    public abstract void OnFacebookBonusUpdated(bool isAvailable);
    public abstract void OnTwitterBonusUpdated(bool isAvailable);
    public abstract void OnShowAlert(string title, string message, string buttonText);
    public abstract void OnShowLoadingProducts();
    public abstract void OnHideLoadingProducts();
    public abstract void GetFreePointsButton();
    public abstract void FacebookBonusButton();
    public abstract void TwitterBonusButton();
    public abstract void CloseSocialBonus();
    /// <summary>
    /// TechShopManager passes one item per product the store returned, each with its id, title and
    /// price text.
    /// </summary>
    public abstract void OnIAPShopOpened(IAPShopItem[] shopItems);
    public abstract void Main();
}
