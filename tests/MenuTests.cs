/*
 * Drives the title screen, level list and loading screen by taps and scripted waits, then checks
 * scene objects, button states and the values left in PersistentData. Each test starts on the
 * title screen of a fresh install.
 */
using UnityEngine;
using Xunit;

public class MenuTests : PlayerTest
{
    [Fact]
    public void TitleButtonsOpenTheLevelListAndTheStoreAndLeavingTheStoreComesBack()
    {
        Tap("Play");
        Assert.True(Shown("LevelList"));
        Assert.False(Shown("Store"));

        // Restarts to the title screen so its Store button is back.
        Program.Start();
        Tap("Store");
        Assert.True(Shown("TechShop"));
        Assert.False(Shown("Play"));
        Tap("BackButton");
        Assert.False(Shown("TechShop"));
        Assert.True(Shown("Play") && Shown("Store"));
    }

    [Fact]
    public void LevelListOpensOnTheMostRecentLevelAndStartsAnEarlyMapAtOnce()
    {
        Data.SetMostRecentLevelIndex(2);
        Data.SetDayIndex(2);
        Data.SetCommanderAbilityOne(4);
        Tap("Play");
        Assert.Equal("Riverbend", Text("LevelName"));

        // An early map starts at once: day and abilities reset to 0, 1 and 2, scene 3 is queued,
        // and the loading delay is set because ads are not removed.
        Tap("Highlands");
        Assert.Equal(0, Data.GetDayIndex());
        Assert.Equal(1, Data.GetCommanderAbilityOne());
        Assert.Equal(2, Data.GetCommanderAbilityTwo());
        Assert.Equal(1, Data.GetMostRecentLevelIndex());
        Assert.Equal(3, Data.GetSceneIndexToLoad());
        Assert.True(Data.GetAddLoadingDelay());
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void ArrowsAreDisabledAndGreyedAtEachEnd()
    {
        Tap("Play");
        Assert.False(Enabled("MapBackward"));
        Assert.Equal(HUD.s_disabledColor, Script<UIButton>("MapBackward").color);
        Assert.True(Enabled("MapForward"));

        // Four forward steps from the first map reach the last, where the two arrows swap states.
        Tap("MapForward", "MapForward", "MapForward", "MapForward");
        Assert.Equal("Wasteland", Text("LevelName"));
        Assert.False(Enabled("MapForward"));
        Assert.Equal(HUD.s_disabledColor, Script<UIButton>("MapForward").color);
        Assert.True(Enabled("MapBackward"));
        Assert.Equal(HUD.s_enabledColor, Script<UIButton>("MapBackward").color);
    }

    [Fact]
    public void LaterMapStoresTheChosenDayAndKeepsTheAbilities()
    {
        Data.SetCommanderAbilityOne(4);
        Data.SetAdsRemoved(true);
        // A later map opens a difficulty choice instead of loading, so the menu scene stays
        // loaded.
        Tap("Play", "Riverbend");
        Assert.False(Shown("LevelList"));
        Assert.True(Shown("Normal") && Shown("Extreme"));
        Assert.Equal(0, Application.loadedLevel);

        // Hard stores day index 1 and keeps the stored ability; with ads removed no loading delay
        // is set.
        Tap("Hard");
        Assert.Equal(1, Data.GetDayIndex());
        Assert.Equal(4, Data.GetCommanderAbilityOne());
        Assert.Equal(4, Data.GetSceneIndexToLoad());
        Assert.False(Data.GetAddLoadingDelay());
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void LoadingScreenShowsPlayOnceTheLevelHasLoadedAndPlayStartsIt()
    {
        Data.SetAdsRemoved(true);
        // The loading screen's Play button shares the title's name and, without the ad delay,
        // shows at once.
        Tap("Play", "Crossroads");
        Assert.NotEqual(string.Empty, Text("Tip"));
        Assert.True(Shown("GameControl"));
        Assert.False(Shown("HUD"));
        Assert.True(Shown("Play"));

        Tap("Play");
        Assert.False(Shown("LoadingScreen"));
        Assert.False(Shown("MainMenuBackgroundAudio"));
        Assert.True(Shown("AudioManager"));
        Assert.Contains("Ads taken off the screen", m_log.ToString());
        Assert.True(Shown("HUD"));
        Assert.Equal(GameState.InitialBuilding, Script<GameControl>("GameControl").m_gameState);
    }

    [Fact]
    public void AdDelayHoldsPlayBackFiveSecondsOnceAndEscapeGoesBackToTheMenu()
    {
        // Without ads removed, 4.5 seconds is still short of the delay and the next 0.5 reaches
        // it.
        Tap("Play", "Crossroads");
        Program.Command("wait 4.5");
        Assert.False(Shown("Play"));
        Program.Command("wait 0.5");
        Assert.True(Shown("Play"));
        // The flag is cleared after use, so only one load waits.
        Assert.False(Data.GetAddLoadingDelay());

        // Escape reloads the menu scene without duplicating either audio object.
        Program.Command("key escape");
        Assert.Equal(0, Application.loadedLevel);
        Assert.False(Shown("GameControl"));
        Assert.True(Shown("Play") && Shown("Store"));
        Assert.Single(Host.s_objects, o => "AudioManager" == o.name);
        Assert.Single(Host.s_objects, o => "MainMenuBackgroundAudio" == o.name);
    }
}
