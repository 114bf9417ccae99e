/*
 * Exercises the tech store and its in-app points shop by taps, reading labels, bars and button
 * states and querying TechShopManager for balances. Points come from the two social bonuses, worth
 * 2000 together, or from paid answers switched on with AppStore.SetAnswersPaid. Some tests call
 * manager purchase methods directly to check that a blocked or repeated purchase leaves the
 * balance unchanged.
 */
using UnityEngine;
using Xunit;

public class StoreTests : PlayerTest
{
    private static TechShopManager Manager => Script<TechShopManager>("TechShopManager");

    /// <summary>
    /// Counts are steps from the current item; from Comm Tower, 9 reaches Minor Life Boost and 10
    /// the item after it.
    /// </summary>
    private static void Forward(int steps)
    {
        for (int step = 0; step < steps; step++)
            Tap("TowerForwardButton");
    }

    /// <summary>
    /// Claims both social bonuses, 2000 points, and comes back to the store on its first tower.
    /// </summary>
    private static void ClaimBothBonuses()
    {
        // The free points panel is reopened for the second bonus, since claiming one closes it.
        Tap("Store", "GetMorePointsButton", "IapGetFreePointsButton", "IapFacebookButton", "IapGetFreePointsButton", "IapTwitterButton", "IapBackButton");
    }

    [Fact]
    public void StoreShowsATowersRanksAndBuyingAddsABar()
    {
        ClaimBothBonuses();
        Assert.Equal("Tech Points : 2000", Text("TechPointsLabel"));
        Assert.Equal("Comm Tower", Text("TowerPreviewLabel"));
        Assert.Equal(RealShopGUI.s_towerTechDescriptions[0], Text("TechDescriptionText"));
        Assert.Equal("Upgrade Cost: 250", Text("TechUpgradeCost"));
        Assert.True(Shown("Rank1Connector") && Shown("Rank3Label"));
        Assert.False(Shown("Rank1Bar1"));

        // One upgrade at 250 takes 2000 to 1750 and fills the first rank's first bar.
        Tap("UpgradeButton");
        Assert.Equal("Tech Points : 1750", Text("TechPointsLabel"));
        Assert.Equal(1750, Manager.GetTechPoints());
        Assert.True(Shown("Rank1Bar1"));
        Assert.False(Shown("Rank1Bar2"));
    }

    [Fact]
    public void OnlyTheBuyableTierShowsItsCostAndCanBeBought()
    {
        ClaimBothBonuses();
        // Three upgrades at 250 fill rank one, move the connector to rank two and raise the cost
        // to 500.
        Tap("UpgradeButton", "UpgradeButton", "UpgradeButton");
        Assert.True(Shown("Rank1Bar3"));
        Assert.True(Shown("Rank2Connector"));
        Assert.False(Shown("Rank1Connector"));
        Assert.Equal("Upgrade Cost: 500", Text("TechUpgradeCost"));
        Assert.True(Enabled("UpgradeButton"));

        // Selecting another rank shows why it cannot be bought: rank three needs rank two first,
        // and the full rank one shows no cost.
        Tap("Rank3Slots");
        Assert.Equal("Previous Rank Required", Text("TechUpgradeCost"));
        Assert.False(Enabled("UpgradeButton"));
        Tap("Rank1Slots");
        Assert.Equal(string.Empty, Text("TechUpgradeCost"));
        Assert.False(Enabled("UpgradeButton"));
        // The disabled button buys nothing: 2000 less three times 250 leaves 1250.
        Tap("UpgradeButton");
        Assert.Equal(1250, Manager.GetTechPoints());
    }

    [Fact]
    public void StoreStepsThroughTheTowersThenTheOtherItemsWrappingBothWays()
    {
        // Backing up from the first tower wraps to the last item; Comm Tower plus 8 steps is the
        // last tower, and the items after it hide the rank display.
        Tap("Store", "TowerBackButton");
        Assert.Equal("Resource Bonus", Text("TowerPreviewLabel"));
        Assert.False(Shown("Rank1"));
        Forward(1);
        Assert.Equal("Comm Tower", Text("TowerPreviewLabel"));
        Forward(8);
        Assert.Equal("Skywatch Tower", Text("TowerPreviewLabel"));
        Forward(1);
        Assert.Equal("Minor Life Boost", Text("TowerPreviewLabel"));
        Assert.Equal("Cost: 100", Text("OtherStoreItemsCost"));
        Assert.False(Shown("Rank1"));
    }

    [Fact]
    public void LifeBoostsCountUpAndAPurchaseThatCannotBePaidChangesNothing()
    {
        Tap("Store");
        // With no points the upgrade button is disabled, and direct purchase calls leave the count
        // and Gun's first tech level at 0.
        Forward(9);
        Assert.False(Enabled("UpgradeButton"));
        Manager.PurchaseMinorLifeBoost();
        Manager.PurchaseTowerUpgrade(TowerType.Gun);
        Assert.Equal("Purchased: 0", Text("OtherStoreItemsQuantity"));
        Assert.Equal(0, Manager.GetTowerTechLevels()[(int)TowerType.Gun, 0]);

        Program.Start();
        ClaimBothBonuses();
        Forward(10);
        // Two major boosts take 2000 to 1640, 180 each.
        Tap("UpgradeButton", "UpgradeButton");
        Assert.Equal("Purchased: 2", Text("OtherStoreItemsQuantity"));
        Assert.Equal(2, Manager.GetMajorLifeBoosts());
        Assert.Equal(1640, Manager.GetTechPoints());
    }

    [Fact]
    public void CommanderAbilityUnlocksOnce()
    {
        AppStore.SetAnswersPaid(true);
        // With paid answers the 5000-point product is granted; three steps back from Comm Tower
        // reach Energy Ball.
        Tap("Store", "GetMorePointsButton", "Iap5000PointsButton", "IapBackButton");
        Tap("TowerBackButton", "TowerBackButton", "TowerBackButton");
        Assert.Equal("Energy Ball", Text("TowerPreviewLabel"));
        Tap("UpgradeButton");
        Assert.Equal("Unlocked", Text("OtherStoreItemsCost"));
        Assert.False(Shown("UpgradeButton"));
        Assert.True(Manager.GetCommanderEnergyBallUnlocked());

        // A repeat purchase of an unlocked ability is not charged: 5000 less the one unlock leaves
        // 3500.
        Manager.PurchaseCommanderEnergyBall();
        Assert.Equal(3500, Manager.GetTechPoints());
    }

    [Fact]
    public void InAppShopListsTheProductsAndAnUnpaidPurchaseGrantsNothing()
    {
        Tap("Store");
        // Tapping the button directly, not through the tap command, leaves the products loading
        // until one Host.Step lists them.
        Script<UIButton>("GetMorePointsButton").Tap();
        Assert.True(Shown("IapLoadingButton"));
        Host.Step();
        Assert.False(Shown("IapLoadingButton"));
        Assert.Equal("5,000 Tech Points", Text("Iap5000PointsButtonName"));
        Assert.Equal("$0.99", Text("Iap5000PointsButtonCost"));
        Assert.Equal("Remove Ads", Text("IapRemoveAdsButtonName"));
        Assert.Equal("$19.99", Text("Iap300000PointsButtonCost"));

        // The base class answers purchases as unpaid, so each fails with an alert and grants
        // neither points nor ad removal.
        Tap("Iap40000PointsButton", "IapRemoveAdsButton");
        Assert.Contains("Alert: Purchase Failed", m_log.ToString());
        Assert.Equal(0, Manager.GetTechPoints());
        Assert.False(Data.GetAdsRemoved());
        Tap("IapRestoreTransactionsButton");
        Assert.Contains("Alert: Restore", m_log.ToString());

        Tap("IapBackButton");
        Assert.False(Shown("IapOverlay"));
        Assert.Equal("Comm Tower", Text("TowerPreviewLabel"));
    }

    [Fact]
    public void PaidPurchasesAddPointsAndRemoveAdsFromTheShopAndTheLoadingDelay()
    {
        AppStore.SetAnswersPaid(true);
        Tap("Store", "GetMorePointsButton", "Iap5000PointsButton", "IapRemoveAdsButton");
        Assert.Equal("Tech Points: 5000", Text("IapCurrentPointsLabel"));
        Assert.Equal(5000, Manager.GetTechPoints());
        Assert.True(Data.GetAdsRemoved());
        Assert.DoesNotContain("Alert", m_log.ToString());

        // Remove Ads leaves the list once bought, while the point packs stay.
        Tap("IapBackButton", "GetMorePointsButton");
        Assert.False(Shown("IapRemoveAdsButton"));
        Assert.True(Shown("Iap5000PointsButton"));
        Tap("IapBackButton", "BackButton", "Play", "Crossroads");
        Assert.False(Data.GetAddLoadingDelay());
        Assert.True(Shown("Play"));
    }

    [Fact]
    public void RestoreGivesBackAPaidRemoveAds()
    {
        AppStore.SetAnswersPaid(true);
        Tap("Store", "GetMorePointsButton", "IapRemoveAdsButton");
        // Clearing saved data drops the ads flag; restoring brings it back from the paid purchase.
        NewInstall();
        Tap("IapRestoreTransactionsButton");
        Assert.True(Data.GetAdsRemoved());
        Assert.DoesNotContain("Alert", m_log.ToString());
    }

    [Fact]
    public void FreePointsPanelOpensTheBonusPageGrantsItAndCloses()
    {
        Tap("Store", "GetMorePointsButton", "IapGetFreePointsButton");
        Assert.True(Shown("IapFacebookButton") && Shown("IapTwitterButton"));
        // Claiming a bonus adds 1000 points, opens the bonus page and closes the panel; reopening
        // lists only the unclaimed one.
        Tap("IapFacebookButton");
        Assert.Contains("OpenURL http://www.facebook.com/", m_log.ToString());
        Assert.Equal("Tech Points: 1000", Text("IapCurrentPointsLabel"));
        Assert.False(Shown("IapSocialButton") || Shown("IapTwitterButton"));

        Tap("IapGetFreePointsButton");
        Assert.False(Shown("IapFacebookButton"));
        Assert.True(Shown("IapTwitterButton"));
        Tap("IapSocialCloseButton");
        Assert.False(Shown("IapSocialButton") || Shown("IapTwitterButton"));
    }

    [Fact]
    public void EachSocialBonusIsGrantedOnceAndTheEntryGoesWhenBothAreClaimed()
    {
        Tap("Store", "GetMorePointsButton", "IapGetFreePointsButton", "IapTwitterButton");
        Assert.True(Shown("IapGetFreePointsButton"));
        // A second direct tweet call adds nothing, so the balance stays 1000.
        Manager.TweetPromoMessage();
        Assert.Equal(1000, Manager.GetTechPoints());

        Tap("IapGetFreePointsButton", "IapFacebookButton");
        Assert.Equal(2000, Manager.GetTechPoints());
        // With both bonuses claimed the free points entry is gone, and stays gone after reopening
        // the shop.
        Assert.False(Shown("IapGetFreePointsButton"));
        Tap("IapBackButton", "GetMorePointsButton");
        Assert.False(Shown("IapGetFreePointsButton"));
    }
}
