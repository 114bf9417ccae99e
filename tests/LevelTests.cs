/*
 * Drives the tower panel, the life bars and the linked laser of one level: the panel tests enter
 * through the menus with ads turned off, while the others load scene 2 at once and add their own
 * objects. Each check reads the shown texts, the enabled and greyed states, the player's resources
 * or the built meshes, so all the expected numbers follow from the costs given on EnterLevel.
 */
using UnityEngine;
using Xunit;

public class LevelTests : PlayerTest
{
    /// <summary>
    /// A level with 300 resources, a Gun tower costing 100, 100, 200 and a Flame tower 200, 320, 400.
    /// </summary>
    private static GameControl EnterLevel()
    {
        Data.SetAdsRemoved(true);
        Tap("Play", "Crossroads", "Play");
        return Script<GameControl>("GameControl");
    }

    [Fact]
    public void TowerPanelShowsTheTowerAndUpgradeSpendsAndRaisesItsLevel()
    {
        GameControl control = EnterLevel();
        Tap("GunTower");
        Assert.Equal("GUN", Text("Name"));
        Assert.Equal("LEVEL 1", Text("Level"));
        // A level 1 Gun has cost only its build price, so it sells for 100 / 2 = 50; the next
        // level costs m_levelCosts[1] = 100.
        Assert.Equal("$50", Text("SellValue"));
        Assert.Equal("$100", Text("UpgradeCost"));

        Tap("UpgradeButton");
        // 300 - 100 = 200 left, and level 2's next cost is m_levelCosts[2] = 200.
        Assert.Equal(200, control.m_availableResources);
        Assert.Equal("LEVEL 2", Text("Level"));
        Assert.Equal("$200", Text("UpgradeCost"));
    }

    [Fact]
    public void UpgradeFollowsTheResourcesAndEndsAtMax()
    {
        GameControl control = EnterLevel();
        Tap("FlameTower");
        // Flame's upgrade costs 320 against 300 resources, so both tap targets are off; adding 20
        // makes exactly 320, which must be enough.
        Assert.False(Enabled("UpgradeButton") || Enabled("UpgradeLabelHolder"));
        Assert.True(Greyed("UpgradeCost"));
        control.AddResources(20);
        Assert.True(Enabled("UpgradeButton") && Enabled("UpgradeLabelHolder"));
        Assert.False(Greyed("UpgradeCost"));

        // With 320 resources the Gun goes 1 to 2 for 100 and 2 to 3 for 200, one tap each.
        Tap("GunTower", "UpgradeButton", "UpgradeLabelHolder");
        Assert.Equal("LEVEL 3", Text("Level"));
        Assert.Equal("MAX", Text("UpgradeCost"));
        Assert.Equal("LEVEL AT", Text("UpgradeLabel"));
        // At level 3 no cost is left, so even plenty of resources must keep the button off.
        control.AddResources(1000);
        Assert.False(Enabled("UpgradeButton"));
    }

    [Fact]
    public void SaleTakesTwoTapsOnTheSameTowerAndCreditsItsValue()
    {
        GameControl control = EnterLevel();
        // A first tap on Sell only asks to confirm, so the Flame tower stays.
        Tap("FlameTower", "SellButton");
        Assert.Equal("CONFIRM", Text("SellLabel"));
        Assert.Equal("SALE", Text("SellValue"));
        Assert.True(Shown("FlameTower"));

        // Picking another tower drops the pending confirmation, so this tap asks again rather than
        // selling.
        Tap("GunTower", "SellButton");
        Assert.True(Shown("GunTower"));
        Tap("SellLabelHolder");
        Assert.False(Shown("GunTower"));
        Assert.False(Shown("TowerSelectedDialog") || Shown("Background"));
        // 300 plus the level 1 Gun's value of 50.
        Assert.Equal(350, control.m_availableResources);
    }

    [Fact]
    public void RangeButtonSwapsThePanelForTheRangeUntilTheNextBackgroundTap()
    {
        EnterLevel();
        Tap("GunTower", "RangeIndicatorButton");
        Assert.True(Shown("GunRange"));
        Assert.False(Shown("TowerSelectedDialog"));

        // The first background tap only closes the range view; the second closes the panel.
        Tap("Background");
        Assert.False(Shown("GunRange"));
        Assert.True(Shown("TowerSelectedDialog"));
        Tap("Background");
        Assert.False(Shown("TowerSelectedDialog") || Shown("Background"));
    }

    /// <summary>
    /// A creep standing on the level, as the game makes one, with a life bar in the level's UI camera.
    /// </summary>
    private static LifeBar Creep(Vector3 position, Vector3 size, out BoxCollider collider)
    {
        collider = new GameObject("Creep").AddComponent<BoxCollider>();
        collider.transform.position = position;
        collider.size = size;
        LifeBar bar = new GameObject("LifeBar").AddComponent<LifeBar>();
        bar.m_uiCamera = Script<Camera>("UICamera");
        bar.m_health = bar.gameObject.AddComponent<MeshFilter>();
        bar.m_damage = bar.gameObject.AddComponent<MeshFilter>();
        // Init takes the collider and the transform, so the bar is sized and placed before any
        // health update.
        bar.Init(collider, collider.transform);
        return bar;
    }

    [Fact]
    public void LifeBarStandsOverItsCreepWithTheHealthFractionOfItsWidth()
    {
        Application.LoadLevel(2);
        BoxCollider collider;
        LifeBar bar = Creep(new Vector3(4, 0, 40), new Vector3(2, 2, 2), out collider);
        bar.UpdateFromCreep(0.5f);

        float width = bar.m_damage.mesh.bounds.size.x;
        Assert.True(width > 0);
        Assert.Equal(width / 2, bar.m_health.mesh.bounds.size.x, 3);
        Vector3 creepOnScreen = Camera.main.WorldToScreenPoint(collider.transform.position);
        Vector3 barOnScreen = bar.m_uiCamera.WorldToScreenPoint(bar.transform.position);
        // Adding half the width to the bar's left edge must land on the creep's screen x, so the
        // bar is centred over it.
        Assert.Equal(creepOnScreen.x, barOnScreen.x + width / 2, 3);
        Assert.True(barOnScreen.y > creepOnScreen.y);
    }

    [Fact]
    public void LifeBarSizeIsKeptPerFootprintAndItsHealthWidthFollowsTheHealth()
    {
        Application.LoadLevel(2);
        BoxCollider collider;
        float square = Creep(new Vector3(0, 0, 20), new Vector3(6, 1, 6), out collider).m_damage.mesh.bounds.size.x;
        Camera.main.fieldOfView = 30;
        LifeBar halfDeep = Creep(new Vector3(9, 0, 20), new Vector3(6, 1, 3), out collider);
        LifeBar wider = Creep(new Vector3(0, 0, 20), new Vector3(8, 1, 8), out collider);
        // A 6 x 3 creep seen with half the field of view must get the same width as the 6 x 6 one,
        // so the field of view must not change the width; an 8 x 8 creep must get more than twice
        // it.
        Assert.Equal(square, halfDeep.m_damage.mesh.bounds.size.x, 3);
        Assert.True(wider.m_damage.mesh.bounds.size.x > 2 * square);

        halfDeep.UpdateFromCreep(1f);
        float width = halfDeep.m_damage.mesh.bounds.size.x;
        halfDeep.UpdateFromCreep(0.25f);
        // At a quarter of its health the health mesh is a quarter of the full width, while the
        // damage mesh keeps the whole width.
        Assert.Equal(width / 4, halfDeep.m_health.mesh.bounds.size.x, 3);
        Assert.Equal(width, halfDeep.m_damage.mesh.bounds.size.x, 3);
    }

    [Fact]
    public void LinkedLaserMatchesItsTwoTowersInEitherOrder()
    {
        Application.LoadLevel(2);
        Tower gun = Script<Tower>("GunTower");
        Tower flame = Script<Tower>("FlameTower");
        LinkedLaserEffect laser = new GameObject("LinkedLaser").AddComponent<LinkedLaserEffect>();
        laser.Initialize(gun, flame);
        Assert.True(laser.LinksTowers(gun, flame));
        Assert.True(laser.LinksTowers(flame, gun));
        // A tower paired with itself must not match, so LinksTowers has to check both ends, not
        // just one.
        Assert.False(laser.LinksTowers(gun, gun));
        Assert.False(laser.LinksTowers(flame, flame));
    }
}
