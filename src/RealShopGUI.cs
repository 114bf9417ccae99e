/*
 * Drives the store screen's UI: a tech shop for buying tower upgrades and other items, plus an
 * in-app-purchase panel. A single index, m_selectedItem, walks first through the tower previews
 * and then through the other store items. UpdateSelectedItem routes each index either to the tower
 * rank view or to the other-item view. OnInitialize copies points, counts, unlock flags and tech
 * levels from the TechShopManager, and the On…Updated callbacks keep those copies current,
 * redrawing only while the shop object is active. Button handlers pass purchases to the manager
 * and never change the cached values themselves.
 */
using System;
using UnityEngine;

[Serializable]
public class RealShopGUI : TechShopGUI
{
    public override void DisplayTechShop()
    {
        // Setting m_selectedTier to -1 makes UpdateSelectedItem call ResetSelectedTier, so each
        // opening starts on the first item and its next buyable rank.
        m_mainMenu.m_activeSection = MainMenuSection.Store;

        m_displayState = GUIDisplayState.TechShop;

        m_selectedTier = -1;
        m_selectedItem = 0;

        // The pixel-based conversions below run only on the first display, because dividing
        // maxWidth again on later displays would keep shrinking it.
        if (!m_pixelScaleSet)
        {
            // Pixels per world unit for an orthographic camera, e.g. Screen.height 640 and
            // orthographicSize 4 give 80.
            var scale = Screen.height / (2.0f * Camera.main.orthographicSize);
            // Converts the description's maximum width from pixels into world units, using the
            // scale computed above.
            m_techDescriptionText.maxWidth = m_techDescriptionText.maxWidth / scale;

            ResolutionState currentState = UIRouter.GetInstance().GetResolutionState();

            // Picks a per-resolution preview size in pixels and converts it to world units. For
            // example, Height640 at scale 80 gives 78 / 80 = 0.975. Any other state leaves
            // m_viewAdjustedTowerScale as it was.
            if (currentState == ResolutionState.Height320)
            {
                m_viewAdjustedTowerScale = 39.0f / scale;
            }
            else if (currentState == ResolutionState.Height480)
            {
                m_viewAdjustedTowerScale = 65.0f / scale;
            }
            else if (currentState == ResolutionState.Height640)
            {
                m_viewAdjustedTowerScale = 78.0f / scale;
            }
            else if (currentState == ResolutionState.Height1280)
            {
                m_viewAdjustedTowerScale = 156.0f / scale;
            }

            m_pixelScaleSet = true;
        }

        gameObject.active = true;

        m_backButton.SetActiveRecursively(true);

        m_towerBackButton.SetActiveRecursively(true);
        m_towerForwardButton.SetActiveRecursively(true);
        m_upgradeButton.SetActiveRecursively(true);
        m_techDescriptionBackground.SetActiveRecursively(true);
        m_getMorePointsButton.gameObject.SetActiveRecursively(true);

        // Shows all three rank rows before the labels are placed. UpdateForOtherStoreItem hides
        // them again when a non-tower item is selected.
        DisplayTowerRanks();

        m_storeLabel.SetActiveRecursively(true);
        m_techPointsLabel.gameObject.SetActiveRecursively(true);
        m_towerPreviewLabel.gameObject.SetActiveRecursively(true);

        // PositionOnScreen is called only after each object is active, so placement applies to the
        // visible objects.
        m_storeLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
        m_techPointsLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
        m_towerPreviewLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();

        m_techDescriptionText.GetComponent<EZScreenPlacement>().PositionOnScreen();
        m_techUpgradeCost.GetComponent<EZScreenPlacement>().PositionOnScreen();

        m_techPointsLabel.Text = "Tech Points : " + m_techPoints;

        // Runs last so that the tier reset, preview, bars and upgrade state are drawn on top of
        // the fully enabled layout.
        UpdateSelectedItem();
    }

    public override void HideTechShop()
    {
        // Deactivates the whole hierarchy. This also hides the IAP children, which OnIAPShopOpened
        // turns back on individually.
        gameObject.SetActiveRecursively(false);
    }

    public override void DisplayIAPShop()
    {
        // Only starts the manager's coroutine; the panel's buttons are filled in later by
        // OnIAPShopOpened.
        m_shopManager.StartCoroutine_Auto(m_shopManager.OpenIAPShop());
    }

    public override void BackToMainMenu()
    {
        HideTechShop();

        m_mainMenu.DisplayMainMenu();
    }

    public override void BackToTechShop()
    {
        // Closing the overlay and calling DisplayTechShop also resets the selection to item 0.
        m_iapOverlay.gameObject.SetActiveRecursively(false);

        DisplayTechShop();
    }

    /// <summary>
    /// Chooses the rank shown for the current item. Non-tower items get -1. A tower gets the tier
    /// the manager reports, or tier 2 when that tier is -1. For example, a reported tier of 1
    /// selects the second rank.
    /// </summary>
    public override void ResetSelectedTier()
    {
        if (m_selectedItem >= m_towerPreviews.Length)
        {
            m_selectedTier = -1;
        }
        else
        {
            var unlockedTier = m_shopManager.GetTowerTechTier(m_selectedItem);
            m_selectedTier = (unlockedTier != -1) ? unlockedTier : 2;
        }
    }

    /// <summary>
    /// Redraws the three rank rows, the connector, the description and the cost for the selected
    /// tower and tier. It requires a tower index and a selected tier from 0 to 2.
    /// </summary>
    public override void UpdateTowerTechLevels()
    {
        if (m_selectedItem >= m_towerPreviews.Length)
        {
            return;
        }

        DisplayTowerRanks();

        m_otherStoreItemsCost.gameObject.active = false;
        m_otherStoreItemsQuantity.gameObject.active = false;

        // Lights as many bars as the tech level stored for that tower and rank. For example, level
        // 2 turns on bars 0 and 1 and leaves the rest off.
        for (int index = 0; index < m_towerRanks[0].m_bars.Length; index++)
        {
            m_towerRanks[0].m_bars[index].gameObject.active = (index < m_towerTechLevels[m_selectedItem, 0]);
        }

        for (int index = 0; index < m_towerRanks[1].m_bars.Length; index++)
        {
            m_towerRanks[1].m_bars[index].gameObject.active = (index < m_towerTechLevels[m_selectedItem, 1]);
        }

        for (int index = 0; index < m_towerRanks[2].m_bars.Length; index++)
        {
            m_towerRanks[2].m_bars[index].gameObject.active = (index < m_towerTechLevels[m_selectedItem, 2]);
        }

        // Only the connector whose index equals the selected tier is shown; a tier of -1 hides
        // them all.
        for (int index = 0; index < m_towerRankConnectors.Length; index++)
        {
            m_towerRankConnectors[index].active = (index == m_selectedTier);
        }

        // The description table holds three entries per tower in rank order. For example, item 2
        // at tier 1 reads index 7.
        m_techDescriptionText.Text = s_towerTechDescriptions[(m_selectedItem * 3) + m_selectedTier];

        var unlockedTier = m_shopManager.GetTowerTechTier(m_selectedItem);

        // A reported tier of -1 hides the upgrade button for this tower entirely.
        m_upgradeButton.gameObject.SetActiveRecursively(unlockedTier != -1);
        m_upgradeButtonLabel.Text = "Upgrade";

        // The cost is shown only when the selected rank is the reported one. A higher selected
        // rank shows "Previous Rank Required". A lower rank, or a tier of -1, shows no text.
        if (m_selectedTier == unlockedTier)
        {
            m_techUpgradeCost.Text = "Upgrade Cost: " + TechShopManager.TOWER_UPGRADE_COSTS[unlockedTier];
        }
        else if (unlockedTier != -1 && unlockedTier < m_selectedTier)
        {
            m_techUpgradeCost.Text = "Previous Rank Required";
        }
        else
        {
            m_techUpgradeCost.Text = string.Empty;
        }

        // Any rank other than the reported one forces the disabled look. A tier of -1 passes a
        // cost of 0, so TOWER_UPGRADE_COSTS is never indexed with -1.
        UpdateUpgradeLabels((unlockedTier != -1) ? TechShopManager.TOWER_UPGRADE_COSTS[unlockedTier] : 0, (m_selectedTier != unlockedTier));
    }

    /// <summary>
    /// Greys out the cost labels and disables the upgrade button when told to, or when the cost
    /// exceeds the cached points. A cost equal to the points stays enabled, e.g. 500 against 500.
    /// </summary>
    public override void UpdateUpgradeLabels(int cost, bool overrideToDisabled)
    {
        if (overrideToDisabled || cost > m_techPoints)
        {
            m_techUpgradeCost.SetColor(HUD.s_disabledColor);
            m_otherStoreItemsCost.SetColor(HUD.s_disabledColor);
            m_upgradeButtonLabel.SetColor(HUD.s_disabledColor);

            ((UIButton)m_upgradeButton.GetComponent(typeof(UIButton))).controlIsEnabled = false;
        }
        else
        {
            m_techUpgradeCost.SetColor(HUD.s_activatedColor);
            m_otherStoreItemsCost.SetColor(HUD.s_activatedColor);
            m_upgradeButtonLabel.SetColor(HUD.s_activatedColor);

            ((UIButton)m_upgradeButton.GetComponent(typeof(UIButton))).controlIsEnabled = true;
        }
    }

    /// <summary>
    /// Shows the selected non-tower item. Its index into m_otherStoreItems is the selected index
    /// minus the number of tower previews. For example, with 9 previews, index 11 maps to item 2.
    /// </summary>
    public override void UpdateForOtherStoreItem()
    {
        m_towerRanks[0].gameObject.SetActiveRecursively(false);
        m_towerRankConnectors[0].active = false;

        m_towerRanks[1].gameObject.SetActiveRecursively(false);
        m_towerRankConnectors[1].active = false;

        m_towerRanks[2].gameObject.SetActiveRecursively(false);
        m_towerRankConnectors[2].active = false;

        var otherStoreItemIndex = (m_selectedItem - m_towerPreviews.Length);

        m_otherStoreItemsCost.gameObject.active = true;
        m_otherStoreItemsQuantity.gameObject.active = true;

        m_otherStoreItemsCost.GetComponent<EZScreenPlacement>().PositionOnScreen();
        m_otherStoreItemsQuantity.GetComponent<EZScreenPlacement>().PositionOnScreen();

        // Clears any tower upgrade cost left from the previous selection; these items use
        // m_otherStoreItemsCost instead.
        m_techUpgradeCost.Text = string.Empty;

        m_otherStoreItems[otherStoreItemIndex].m_icon.SetActiveRecursively(true);
        m_towerPreviewLabel.Text = m_otherStoreItems[otherStoreItemIndex].m_name;

        // s_otherStoreItemDescriptions is indexed in the same order as m_otherStoreItems, so the
        // two arrays must stay aligned.
        m_techDescriptionText.Text = s_otherStoreItemDescriptions[otherStoreItemIndex];

        var itemId = m_otherStoreItems[otherStoreItemIndex].m_id;

        // Consumables can always be bought again, so the disabled look depends only on the cost
        // versus the cached points.
        if (itemId == OtherStoreItemId.MinorLifeBoost)
        {
            m_otherStoreItemsCost.Text = "Cost: " + TechShopManager.MINOR_LIFE_BOOST_COST;

            m_upgradeButton.gameObject.SetActiveRecursively(true);
            m_upgradeButtonLabel.Text = "Purchase";

            m_otherStoreItemsQuantity.Text = "Purchased: " + m_minorLifeBoosts;

            UpdateUpgradeLabels(TechShopManager.MINOR_LIFE_BOOST_COST, false);
        }
        else if (itemId == OtherStoreItemId.MajorLifeBoost)
        {
            m_otherStoreItemsCost.Text = "Cost: " + TechShopManager.MAJOR_LIFE_BOOST_COST;

            m_upgradeButton.gameObject.SetActiveRecursively(true);
            m_upgradeButtonLabel.Text = "Purchase";

            m_otherStoreItemsQuantity.Text = "Purchased: " + m_majorLifeBoosts;

            UpdateUpgradeLabels(TechShopManager.MAJOR_LIFE_BOOST_COST, false);
        }
        else if (itemId == OtherStoreItemId.TimeFreeze)
        {
            m_otherStoreItemsCost.Text = "Cost: " + TechShopManager.TIME_FREEZE_COST;

            m_upgradeButton.gameObject.SetActiveRecursively(true);
            m_upgradeButtonLabel.Text = "Purchase";

            m_otherStoreItemsQuantity.Text = "Purchased: " + m_timeFreezes;

            UpdateUpgradeLabels(TechShopManager.TIME_FREEZE_COST, false);
        }
        else if (itemId == OtherStoreItemId.EnergyBallAbility)
        {
            // For ability unlocks, an already-unlocked flag forces the disabled look. This call
            // comes before the label text so that the "Unlocked" colour set below overrides the
            // grey.
            UpdateUpgradeLabels(TechShopManager.COMMANDER_ENERGY_BALL_COST, m_energyBallUnlocked);

            if (!m_energyBallUnlocked)
            {
                m_otherStoreItemsCost.Text = "Cost: " + TechShopManager.COMMANDER_ENERGY_BALL_COST;

                m_upgradeButton.gameObject.SetActiveRecursively(true);
            }
            else
            {
                m_otherStoreItemsCost.Text = "Unlocked";
                // Must follow the UpdateUpgradeLabels call above, which has just greyed this
                // label.
                m_otherStoreItemsCost.SetColor(HUD.s_activatedColor);

                m_upgradeButton.gameObject.SetActiveRecursively(false);
            }

            m_otherStoreItemsQuantity.Text = "Commander Ability";
            m_upgradeButtonLabel.Text = "Unlock";
        }
        else if (itemId == OtherStoreItemId.MiniFreezeAbility)
        {
            UpdateUpgradeLabels(TechShopManager.COMMANDER_MINI_FREEZE_COST, m_miniFreezeUnlocked);

            if (!m_miniFreezeUnlocked)
            {
                m_otherStoreItemsCost.Text = "Cost: " + TechShopManager.COMMANDER_MINI_FREEZE_COST;

                m_upgradeButton.gameObject.SetActiveRecursively(true);
            }
            else
            {
                m_otherStoreItemsCost.Text = "Unlocked";
                m_otherStoreItemsCost.SetColor(HUD.s_activatedColor);

                m_upgradeButton.gameObject.SetActiveRecursively(false);
            }

            m_otherStoreItemsQuantity.Text = "Commander Ability";
            m_upgradeButtonLabel.Text = "Unlock";
        }
        else if (itemId == OtherStoreItemId.ResourceBonusAbility)
        {
            UpdateUpgradeLabels(TechShopManager.COMMANDER_RESOURCE_BONUS_COST, m_resourceBonusUnlocked);

            if (!m_resourceBonusUnlocked)
            {
                m_otherStoreItemsCost.Text = "Cost: " + TechShopManager.COMMANDER_RESOURCE_BONUS_COST;

                m_upgradeButton.gameObject.SetActiveRecursively(true);
            }
            else
            {
                m_otherStoreItemsCost.Text = "Unlocked";
                m_otherStoreItemsCost.SetColor(HUD.s_activatedColor);

                m_upgradeButton.gameObject.SetActiveRecursively(false);
            }

            m_otherStoreItemsQuantity.Text = "Commander Ability";
            m_upgradeButtonLabel.Text = "Unlock";
        }
    }

    /// <summary>
    /// Activates each rank row with its slots and label, then places the label. It does not touch
    /// the bars, which UpdateTowerTechLevels sets.
    /// </summary>
    public override void DisplayTowerRanks()
    {
        m_towerRanks[0].gameObject.active = true;
        m_towerRanks[0].m_slots.SetActiveRecursively(true);
        m_towerRanks[0].m_label.SetActiveRecursively(true);
        m_towerRanks[0].m_label.GetComponent<EZScreenPlacement>().PositionOnScreen();

        m_towerRanks[1].gameObject.active = true;
        m_towerRanks[1].m_slots.SetActiveRecursively(true);
        m_towerRanks[1].m_label.SetActiveRecursively(true);
        m_towerRanks[1].m_label.GetComponent<EZScreenPlacement>().PositionOnScreen();

        m_towerRanks[2].gameObject.active = true;
        m_towerRanks[2].m_slots.SetActiveRecursively(true);
        m_towerRanks[2].m_label.SetActiveRecursively(true);
        m_towerRanks[2].m_label.GetComponent<EZScreenPlacement>().PositionOnScreen();
    }

    public override void UpdateSelectedItem()
    {
        // A tier of -1 marks the selection as not yet resolved, for example after DisplayTechShop.
        if (-1 == m_selectedTier)
        {
            ResetSelectedTier();
        }

        // Deactivating the holder recursively hides every preview from the previous item.
        // Reactivating only the holder itself then lets the branch below turn on just one
        // preview's geometry.
        m_towerPreviewHolder.SetActiveRecursively(false);
        m_towerPreviewHolder.gameObject.active = true;
        m_towerPreviewHolder.GetComponent<EZScreenPlacement>().PositionOnScreen();

        if (m_selectedItem < m_towerPreviews.Length)
        {
            m_towerPreviews[m_selectedItem].m_geometry.SetActiveRecursively(true);
            // Applies the world-unit size computed in DisplayTechShop equally on all three axes.
            m_towerPreviews[m_selectedItem].m_geometry.transform.localScale = new Vector3(m_viewAdjustedTowerScale, m_viewAdjustedTowerScale, m_viewAdjustedTowerScale);
            m_towerPreviewLabel.Text = m_towerPreviews[m_selectedItem].m_name + " Tower";

            UpdateTowerTechLevels();
        }
        else
        {
            UpdateForOtherStoreItem();
        }
    }

    /// <summary>
    /// Steps back through the combined list of towers and other items, wrapping from 0 to the last
    /// index. With 9 towers and 6 items, index 0 goes to 14.
    /// </summary>
    public override void TowerBackwardButton()
    {
        if (m_selectedItem == 0)
        {
            m_selectedItem = (m_towerPreviews.Length + m_otherStoreItems.Length) - 1;
        }
        else
        {
            m_selectedItem--;
        }

        // Picks the new item's rank before redrawing, since the previous item's tier does not
        // apply to it.
        ResetSelectedTier();

        UpdateSelectedItem();
    }

    /// <summary>
    /// Steps forward and wraps from the last combined index back to 0.
    /// </summary>
    public override void TowerForwardButton()
    {
        if (m_selectedItem == (m_towerPreviews.Length + m_otherStoreItems.Length) - 1)
        {
            m_selectedItem = 0;
        }
        else
        {
            m_selectedItem++;
        }

        ResetSelectedTier();

        UpdateSelectedItem();
    }

    /// <summary>
    /// Only forwards the purchase to the manager; the screen is redrawn when the manager's results
    /// arrive through the On…Updated methods.
    /// </summary>
    public override void UpgradeButton()
    {
        if (m_selectedItem < m_towerPreviews.Length)
        {
            // The tower index is cast directly to TowerType, so preview order is assumed to match
            // the enum order.
            m_shopManager.PurchaseTowerUpgrade((TowerType)m_selectedItem);
        }
        else
        {
            // Maps the combined index back into m_otherStoreItems and dispatches on the item's id;
            // an id with no branch does nothing.
            var itemId = m_otherStoreItems[(m_selectedItem - m_towerPreviews.Length)].m_id;

            if (itemId == OtherStoreItemId.MinorLifeBoost)
            {
                m_shopManager.PurchaseMinorLifeBoost();
            }
            else if (itemId == OtherStoreItemId.MajorLifeBoost)
            {
                m_shopManager.PurchaseMajorLifeBoost();
            }
            else if (itemId == OtherStoreItemId.TimeFreeze)
            {
                m_shopManager.PurchaseTimeFreeze();
            }
            else if (itemId == OtherStoreItemId.EnergyBallAbility)
            {
                m_shopManager.PurchaseCommanderEnergyBall();
            }
            else if (itemId == OtherStoreItemId.MiniFreezeAbility)
            {
                m_shopManager.PurchaseCommanderMiniFreeze();
            }
            else if (itemId == OtherStoreItemId.ResourceBonusAbility)
            {
                m_shopManager.PurchaseCommanderResourceBonus();
            }
        }
    }

    /// <summary>
    /// Changing rank redraws only the tower rank area. UpdateTowerTechLevels returns early when a
    /// non-tower item is selected.
    /// </summary>
    public override void SelectRankOne()
    {
        m_selectedTier = 0;

        UpdateTowerTechLevels();
    }

    public override void SelectRankTwo()
    {
        m_selectedTier = 1;

        UpdateTowerTechLevels();
    }

    public override void SelectRankThree()
    {
        m_selectedTier = 2;

        UpdateTowerTechLevels();
    }

    public override void IAP5000PointsButton()
    {
        m_shopManager.PurchaseIAPProduct(TechShopIAPManager.PRODUCT_ID_POINTS_5000);
    }

    public override void IAP40000PointsButton()
    {
        m_shopManager.PurchaseIAPProduct(TechShopIAPManager.PRODUCT_ID_POINTS_40000);
    }

    public override void IAP120000PointsButton()
    {
        m_shopManager.PurchaseIAPProduct(TechShopIAPManager.PRODUCT_ID_POINTS_120000);
    }

    public override void IAP300000PointsButton()
    {
        m_shopManager.PurchaseIAPProduct(TechShopIAPManager.PRODUCT_ID_POINTS_300000);
    }

    public override void IAPRemoveAdsButton()
    {
        m_shopManager.PurchaseIAPProduct(TechShopIAPManager.PRODUCT_ID_REMOVE_ADS);
    }

    public override void IAPRestoreButton()
    {
        m_shopManager.RestoreIAPTransactions();
    }

    /// <summary>
    /// Seeds every cached value once from the manager; the callbacks below then keep each value
    /// current.
    /// </summary>
    public override void OnInitialize(TechShopManager shopManager)
    {
        base.OnInitialize(shopManager);

        m_techPoints = shopManager.GetTechPoints();
        m_minorLifeBoosts = shopManager.GetMinorLifeBoosts();
        m_majorLifeBoosts = shopManager.GetMajorLifeBoosts();
        m_timeFreezes = shopManager.GetTimeFreezes();
        m_energyBallUnlocked = shopManager.GetCommanderEnergyBallUnlocked();
        m_miniFreezeUnlocked = shopManager.GetCommanderMiniFreezeUnlocked();
        m_resourceBonusUnlocked = shopManager.GetCommanderResourceBonusUnlocked();
        m_towerTechLevels = shopManager.GetTowerTechLevels();
        m_facebookBonusAvailable = shopManager.GetFacebookBonusAvailable();
        m_twitterBonusAvailable = shopManager.GetTwitterBonusAvailable();
    }

    /// <summary>
    /// Both points labels are updated even while hidden, so they are correct the next time either
    /// view is shown.
    /// </summary>
    public override void OnTechPointsUpdated(int availableTechPoints)
    {
        m_techPoints = availableTechPoints;

        m_techPointsLabel.Text = "Tech Points : " + m_techPoints;
        m_iapCurrentPointsLabel.Text = "Tech Points: " + m_techPoints;

        // A points change can flip affordability, so the current item is redrawn only while the
        // shop is active.
        if (gameObject.active)
        {
            UpdateSelectedItem();
        }
    }

    public override void OnMinorLifeBoostsUpdated(int minorLifeBoosts)
    {
        m_minorLifeBoosts = minorLifeBoosts;

        if (gameObject.active)
        {
            UpdateSelectedItem();
        }
    }

    public override void OnMajorLifeBoostsUpdated(int majorLifeBoosts)
    {
        m_majorLifeBoosts = majorLifeBoosts;

        if (gameObject.active)
        {
            UpdateSelectedItem();
        }
    }

    public override void OnTimeFreezesUpdated(int timeFreezes)
    {
        m_timeFreezes = timeFreezes;

        if (gameObject.active)
        {
            UpdateSelectedItem();
        }
    }

    public override void OnCommanderEnergyBallUpdated(bool isAvailable)
    {
        m_energyBallUnlocked = isAvailable;

        if (gameObject.active)
        {
            UpdateSelectedItem();
        }
    }

    public override void OnCommanderMiniFreezeUpdated(bool isAvailable)
    {
        m_miniFreezeUnlocked = isAvailable;

        if (gameObject.active)
        {
            UpdateSelectedItem();
        }
    }

    public override void OnCommanderResourceBonusUpdated(bool isAvailable)
    {
        m_resourceBonusUnlocked = isAvailable;

        if (gameObject.active)
        {
            UpdateSelectedItem();
        }
    }

    /// <summary>
    /// Redraws from the stored m_towerTechLevels array; the three arguments are not read here.
    /// </summary>
    public override void OnTowerTechLevelUpdated(TowerType towerType, int techTier, int techLevel)
    {
        if (!gameObject.active)
        {
            return;
        }

        // Re-picks the tier so the selection moves to whatever rank the manager now reports for
        // this tower.
        ResetSelectedTier();
        UpdateTowerTechLevels();
        UpdateSelectedItem();
    }

    /// <summary>
    /// If the social panel is open, it is closed and rebuilt so its buttons match the new
    /// availability.
    /// </summary>
    public override void OnFacebookBonusUpdated(bool isAvailable)
    {
        m_facebookBonusAvailable = isAvailable;

        if (m_iapSocialButton.gameObject.active)
        {
            CloseSocialBonus();
            GetFreePointsButton();
        }

        // When neither bonus is left, the entry button to the social panel is removed.
        if (!m_twitterBonusAvailable && !m_facebookBonusAvailable)
        {
            m_iapGetFreePointsButton.gameObject.SetActiveRecursively(false);
        }
    }

    public override void OnTwitterBonusUpdated(bool isAvailable)
    {
        m_twitterBonusAvailable = isAvailable;

        if (m_iapSocialButton.gameObject.active)
        {
            CloseSocialBonus();
            GetFreePointsButton();
        }
        
        if (!m_twitterBonusAvailable && !m_facebookBonusAvailable)
        {
            m_iapGetFreePointsButton.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Writes the alert to the Unity log before handing it to EtcManager for display.
    /// </summary>
    public override void OnShowAlert(string title, string message, string buttonText)
    {
        Debug.Log("ALERT - [" + title + "] + " + message);
        EtcManager.ShowAlert(title, message, buttonText);
    }

    /// <summary>
    /// Marks the loading state and shows the loading indicator while the product list is fetched.
    /// </summary>
    public override void OnShowLoadingProducts()
    {
        m_displayState = GUIDisplayState.Loading;

        m_iapLoadingButton.gameObject.SetActiveRecursively(true);
    }

    public override void OnHideLoadingProducts()
    {
        m_displayState = GUIDisplayState.TechShop;

        m_iapLoadingButton.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Opens the social bonus panel with a button for each bonus still available.
    /// </summary>
    public override void GetFreePointsButton()
    {
        m_iapSocialButton.gameObject.SetActiveRecursively(true);
        m_iapSocialCloseButton.gameObject.SetActiveRecursively(true);
        m_iapSocialCloseButton.spriteText.GetComponent<EZScreenPlacement>().PositionOnScreen();

        if (m_twitterBonusAvailable)
        {
            if (!m_facebookBonusAvailable)
            {
                // When Twitter is the only bonus, its button's y position is set to 0 before
                // placement. This change stays on the component after the panel closes.
                m_iapTwitterButton.GetComponent<EZScreenPlacement>().screenPos.y = 0;
            }

            m_iapTwitterButton.gameObject.SetActiveRecursively(true);
            m_iapTwitterButton.spriteText.GetComponent<EZScreenPlacement>().PositionOnScreen();
            m_iapTwitterLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
        }

        if (m_facebookBonusAvailable)
        {
            if (!m_twitterBonusAvailable)
            {
                m_iapFacebookButton.GetComponent<EZScreenPlacement>().screenPos.y = 0;
            }

            m_iapFacebookButton.gameObject.SetActiveRecursively(true);
            m_iapFacebookButton.spriteText.GetComponent<EZScreenPlacement>().PositionOnScreen();
            m_iapFacebookLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
        }
    }

    /// <summary>
    /// Asks the manager to perform the Facebook action, then closes the panel regardless of the
    /// outcome.
    /// </summary>
    public override void FacebookBonusButton()
    {
        m_shopManager.LikeOnFacebook();

        CloseSocialBonus();
    }

    public override void TwitterBonusButton()
    {
        m_shopManager.TweetPromoMessage();

        CloseSocialBonus();
    }

    /// <summary>
    /// Hides the panel, its close button and both bonus buttons. It does not touch the
    /// get-free-points button.
    /// </summary>
    public override void CloseSocialBonus()
    {
        m_iapSocialButton.gameObject.SetActiveRecursively(false);
        m_iapSocialCloseButton.gameObject.SetActiveRecursively(false);
        m_iapTwitterButton.gameObject.SetActiveRecursively(false);
        m_iapFacebookButton.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Builds the IAP panel from the manager's product list. It hides the tech shop, shows the
    /// overlay, and for each known product id fills in and places the matching button. Ids that
    /// match no branch are skipped, and buttons for products missing from the list keep their
    /// current state.
    /// </summary>
    public override void OnIAPShopOpened(IAPShopItem[] shopItems)
    {
        m_mainMenu.m_activeSection = MainMenuSection.IAP;

        m_iapShopItems = shopItems;

        m_displayState = GUIDisplayState.InAppPurchase;

        HideTechShop();
        
        m_iapOverlay.gameObject.active = true;
        m_iapCurrentPointsLabel.gameObject.active = true;
        m_iapLabel.gameObject.active = true;
        m_iapBackButton.gameObject.SetActiveRecursively(true);

        foreach (var item in shopItems)
        {
            // The remove-ads button appears only while PersistentData says ads have not yet been
            // removed.
            if (TechShopIAPManager.PRODUCT_ID_REMOVE_ADS == item.m_productId && !PersistentData.GetInstance().GetAdsRemoved())
            {
                m_iapRemoveAdsButton.m_nameLabel.Text = item.m_productName;
                m_iapRemoveAdsButton.m_costLabel.Text = item.m_price;

                m_iapRemoveAdsButton.gameObject.SetActiveRecursively(true);
                m_iapRemoveAdsButton.m_nameLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
                m_iapRemoveAdsButton.m_costLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
            }
            else if (TechShopIAPManager.PRODUCT_ID_POINTS_5000 == item.m_productId)
            {
                m_iap5000PointsButton.m_nameLabel.Text = item.m_productName;
                m_iap5000PointsButton.m_costLabel.Text = item.m_price;

                m_iap5000PointsButton.gameObject.SetActiveRecursively(true);
                m_iap5000PointsButton.m_nameLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
                m_iap5000PointsButton.m_costLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
            }
            else if (TechShopIAPManager.PRODUCT_ID_POINTS_40000 == item.m_productId)
            {
                m_iap40000PointsButton.m_nameLabel.Text = item.m_productName;
                m_iap40000PointsButton.m_costLabel.Text = item.m_price;

                m_iap40000PointsButton.gameObject.SetActiveRecursively(true);
                m_iap40000PointsButton.m_nameLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
                m_iap40000PointsButton.m_costLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
            }
            else if (TechShopIAPManager.PRODUCT_ID_POINTS_120000 == item.m_productId)
            {
                m_iap120000PointsButton.m_nameLabel.Text = item.m_productName;
                m_iap120000PointsButton.m_costLabel.Text = item.m_price;

                m_iap120000PointsButton.gameObject.SetActiveRecursively(true);
                m_iap120000PointsButton.m_nameLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
                m_iap120000PointsButton.m_costLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
            }
            else if (TechShopIAPManager.PRODUCT_ID_POINTS_300000 == item.m_productId)
            {
                m_iap300000PointsButton.m_nameLabel.Text = item.m_productName;
                m_iap300000PointsButton.m_costLabel.Text = item.m_price;

                m_iap300000PointsButton.gameObject.SetActiveRecursively(true);
                m_iap300000PointsButton.m_nameLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
                m_iap300000PointsButton.m_costLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
            }
        }

        // The free-points entry appears only if at least one social bonus is still available.
        if (m_twitterBonusAvailable || m_facebookBonusAvailable)
        {
            m_iapGetFreePointsButton.gameObject.SetActiveRecursively(true);
        }

        m_iapCurrentPointsLabel.Text = "Tech Points: " + m_techPoints;

        m_iapLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
        m_iapCurrentPointsLabel.GetComponent<EZScreenPlacement>().PositionOnScreen();
    }

    public override void Main()
    {
    }

    public MainMenu m_mainMenu;

    public GameObject m_iapOverlay;
    public SpriteText m_iapCurrentPointsLabel;
    public SpriteText m_iapLabel;
    public IAPButton m_iap5000PointsButton;
    public IAPButton m_iap40000PointsButton;
    public IAPButton m_iap120000PointsButton;
    public IAPButton m_iap300000PointsButton;
    public IAPButton m_iapRemoveAdsButton;
    public UIButton m_iapRestoreTransactionsButton;
    public UIButton m_iapBackButton;

    public UIButton m_iapGetFreePointsButton;
    public UIButton m_iapFacebookButton;
    public SpriteText m_iapFacebookLabel;
    public UIButton m_iapTwitterButton;
    public SpriteText m_iapTwitterLabel;
    public UIButton m_iapSocialCloseButton;

    public UIButton m_iapSocialButton;

    /// <summary>
    /// One entry per rank row; the code always indexes 0 to 2, so three are expected.
    /// </summary>
    public TechShopTowerRank[] m_towerRanks;

    /// <summary>
    /// One connector per rank; UpdateTowerTechLevels shows the one matching m_selectedTier.
    /// </summary>
    public GameObject[] m_towerRankConnectors;

    /// <summary>
    /// Tower previews occupy indices 0 to Length-1 of the combined selection; the other store items
    /// follow them.
    /// </summary>
    public TowerPreview[] m_towerPreviews;

    public OtherStoreItemPreview[] m_otherStoreItems;
    public SpriteText m_otherStoreItemsCost;
    public SpriteText m_otherStoreItemsQuantity;

    public GameObject m_storeLabel;
    public SpriteText m_techPointsLabel;
    public GameObject m_backButton;

    public GameObject m_towerBackButton;
    public GameObject m_towerForwardButton;
    public GameObject m_towerPreviewHolder;
    public SpriteText m_towerPreviewLabel;

    public GameObject m_upgradeButton;
    public SpriteText m_upgradeButtonLabel;

    public GameObject m_techDescriptionBackground;
    public SpriteText m_techDescriptionText;
    public SpriteText m_techUpgradeCost;

    public UIButton m_getMorePointsButton;
    public UIButton m_iapLoadingButton;

    [NonSerialized]
    public static string[] s_towerTechDescriptions = new string[] {
        "Towers within the Comm Tower's range build and upgrade faster.",
        "Bonus cash is given when enemies are defeated within the Comm Tower's range.",
        "Towers within the Comm Tower's range do increased damage.",
        
        "Disruption Towers have a chance to pulse in a larger radius.",
        "The slowing effect of Disruption Towers is increased.",
        "Disruption Towers gain a single-target arc lightning attack.",

        "The damage of Flame Towers is increased.",
        "Enemies burn longer after being hit by a Flame Tower.",
        "Flame Towers do more damage when hitting multiple enemies at the same time.",

        "Gun Towers do additional damage to enemies that are on fire.",
        "Gun Towers do additional damage to Titans.",
        "Gun Towers fire faster the longer they focus on an enemy.",

        "When enemies are defeated while held by a Holding Tower, the cost to upgrade the tower decreases.",
        "The slowing effect of the Holding Tower is increased.",
        "Enemies take more damage from all sources when held by a Holding Tower.",

        "It is cheaper to build and upgrade Mortar Towers adjacent to other Mortar Towers.",
        "Mortar Towers do additional damage to enemies.",
        "Mortar Towers do additional damage to all enemies when also hitting a Titan.",

        "Reaping Towers have a chance to fire a charged energy bolt that deals additional damage.",
        "The rate at which Reaping Towers power up is increased.",
        "Reaping Towers will always fire a charged energy bolt when enemies are low on health.",

        "Rockets do more damage the longer they take to reach an enemy.",
        "Rocket Towers fire more frequently.",
        "Enemies are stunned when hit by a Rocket Tower.",

        "Skywatch Towers do additional damage when adjacent to other Skywatch Towers.",
        "The range of Skywatch Towers is increased.",
        "Skywatch Towers charge up when not active then fire for additional damage.",
    };

    [NonSerialized]
    public static string[] s_otherStoreItemDescriptions = new string[6] {
        "Consumable item. Provides 5 extra life at the start of a game.",
        "Consumable item. Provides 10 extra life at the start of a game.",
        "Consumable item. Freezes every enemy on the battlefield and stops new enemies from appearing.",
        "Unleashes a blast of energy that travels along the path of enemies, damaging those on the ground.",
        "Freezes all enemies in a targeted area for a short time.",
        "For a short time, extra cash is recovered when enemies are defeated.",
    };

    /// <summary>
    /// Set to TechShop, Loading or InAppPurchase as the screen moves between views.
    /// </summary>
    private GUIDisplayState m_displayState;

    /// <summary>
    /// Combined index over m_towerPreviews followed by m_otherStoreItems.
    /// </summary>
    private int m_selectedItem;

    /// <summary>
    /// Rank 0 to 2 for a tower; -1 for other items or when not yet resolved.
    /// </summary>
    private int m_selectedTier;

    /// <summary>
    /// Preview scale in world units, computed once per run from the resolution state.
    /// </summary>
    private float m_viewAdjustedTowerScale;

    /// <summary>
    /// Ensures the pixel-to-world conversions in DisplayTechShop run only once.
    /// </summary>
    private bool m_pixelScaleSet;

    private int m_techPoints;

    private int m_minorLifeBoosts;

    private int m_majorLifeBoosts;

    private int m_timeFreezes;

    private bool m_energyBallUnlocked;

    private bool m_miniFreezeUnlocked;

    private bool m_resourceBonusUnlocked;

    /// <summary>
    /// Indexed [tower, rank]; each value is the number of bars to light for that rank.
    /// </summary>
    private int[,] m_towerTechLevels;

    private bool m_facebookBonusAvailable;
    private bool m_twitterBonusAvailable;
    private IAPShopItem[] m_iapShopItems;

    private bool m_guiEnabled;

    [Serializable]
    public enum GUIDisplayState : int
    {
        TechShop,
        Loading,
        InAppPurchase,
    }
}
