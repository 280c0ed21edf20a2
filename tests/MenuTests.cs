using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Driver;

public class MenuTests
{
    [Fact]
    public void SplashOpensTheMenuAfterOneSecond()
    {
        // The splash scene switches to the menu between 0.9 s and 1.1 s.
        Fresh("wait 0.9");
        Assert.Equal("splash", EngineHost.CurrentScene);
        Play("wait 0.2");
        Assert.Equal("menu", EngineHost.CurrentScene);
    }

    [Fact]
    public void MenuStartSavesFirstRunSettingsOnceMatchesTheSoundIconAndStartsAds()
    {
        // The first menu start writes the default control, lock and sound prefs and logs both ad
        // startups.
        string log = Output(() => Fresh("wait 1.1"));
        Assert.Equal("0", Pref("GameControl"));
        Assert.Equal("no", Pref("level0player2locked"));
        Assert.Equal("yes", Pref("level3player2locked"));
        Assert.Equal("1", Pref("GameSound"));
        Assert.Equal("soundOn", Get<Renderer>("btnSound/img").material.name);
        Assert.Contains("[ads] Unity Ads start asked", log);
        Assert.Contains("[ads] AdMob banner load asked", log);

        // On a restart where a lock entry already exists, the lock table is not written again, so
        // level 1 stays unset. The saved GameSound of 0 mutes the listener and shows the off icon.
        Fresh();
        PlayerPrefs.SetInt("GameSound", 0);
        PlayerPrefs.SetString("level0player0locked", "no");
        Play("wait 1.1");
        Assert.Equal("(none)", Pref("level1player0locked"));
        Assert.Equal("soundOff", Get<Renderer>("btnSound/img").material.name);
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void SoundButtonMutesAndRestores()
    {
        Fresh("wait 1.1", "tap btnSound");
        Assert.Equal("soundOff", Get<Renderer>("btnSound/img").material.name);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("0", Pref("GameSound"));
        Play("tap btnSound");
        Assert.Equal("soundOn", Get<Renderer>("btnSound/img").material.name);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void PrivacyRateLeaderboardAndMoreGamesButtons()
    {
        Fresh("wait 1.1");
        // The next ad shown will report Finished, so the more-games tap logs a shown ad.
        Advertisement.MakeReadyForTest(ShowResult.Finished);
        string log = Output(() => Play("tap btnprivacy", "tap btnRateAs", "tap btnLederBoard", "tap btnMoreGames"));
        Assert.Contains("[url] http://www.studio.example/privacypolicy.html", log);
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=YOUR_APP_ID", log);
        Assert.Contains("[social] leaderboard asked for", log);
        Assert.Contains("[ads] Unity Ads show asked: shown", log);
    }

    [Fact]
    public void EscapeOpensTheExitDialogWhereNoReturnsAndYesQuits()
    {
        // The exit dialog disables the play button's collider while it is open.
        Fresh("wait 1.1", "key Escape");
        Assert.True(Active("popupGE"));
        Assert.False(Get<Collider>("btnPlay").enabled);
        Play("tap btnExitNo");
        Assert.False(Active("popupGE"));
        Assert.True(Get<Collider>("btnPlay").enabled);
        Assert.False(EngineHost.QuitRequested);
        Play("key Escape", "tap btnExitYes");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void SpaceWipesSavedProgress()
    {
        // Space deletes every saved pref. The wipe happens on the press, so a sound tap made while
        // Space is held is still saved.
        Fresh("wait 1.1", "key Space");
        Assert.Equal("(none)", Pref("level0player0locked"));
        Assert.Equal("(none)", Pref("GameSound"));
        Play("keydown Space", "tap btnSound", "keyup Space");
        Assert.Equal("0", Pref("GameSound"));
    }

    [Fact]
    public void TruckSelectMovesTheCameraToEachTruckAndHidesTheEndButtons()
    {
        // Trucks are spaced 40 units apart on x, so truck 1 puts the camera at 40. After reaching
        // the last truck and stepping back one, the camera is at 80.
        Fresh("wait 1.1", "tap btnPlay", "wait 0.6");
        Assert.True(Active("TruckObject"));
        Assert.False(Active("MenuObject"));
        Assert.False(Active("btnTPrev"));
        Play("tap btnTNext", "wait 0.3");
        Assert.Equal(40, Find("Main Camera").transform.position.x, 3);
        Play("tap btnTNext", "tap btnTNext");
        Assert.False(Active("btnTNext"));
        Play("tap btnTPrev", "wait 0.3");
        Assert.True(Active("btnTNext"));
        Assert.Equal(80, Find("Main Camera").transform.position.x, 3);
        Play("tap btnTBack");
        Assert.True(Active("MenuObject"));
        Assert.False(Active("TruckObject"));
    }

    [Fact]
    public void GoSavesTheTruckAndShowsEachLevelsLockForItWithPages()
    {
        // The selected truck index is saved as "2". Level 0 is unlocked for it and level 1 is
        // locked.
        Fresh("wait 1.1", "tap btnPlay", "tap btnTNext", "tap btnTNext", "tap btnGo", "wait 0.3");
        Assert.Equal("2", Pref("selectedcar"));
        Assert.True(Active("0/unlock"));
        Assert.False(Active("0/lock"));
        Assert.True(Active("1/lock"));
        Assert.False(Active("btnLPrev"));
        // There are two level pages, so Next disappears on the second page and Prev on the first.
        Play("tap btnLNext", "wait 0.5");
        Assert.True(Active("btnLPrev"));
        Assert.False(Active("btnLNext"));
        Play("tap btnLPrev", "wait 0.5");
        Assert.False(Active("btnLPrev"));
        Play("tap btnLBack");
        Assert.True(Active("TruckObject"));
        Assert.False(Active("LevelObject"));
    }

    [Fact]
    public void AnUnlockedLevelLoadsGameplayWithThatLevelAndTruck()
    {
        // Tapping level 0 shows the loading popup, and gameplay follows within 0.6 s with only
        // truck 1 active.
        Fresh("wait 1.1", "tap btnPlay", "tap btnTNext", "tap btnGo", "wait 0.3", "tap 0");
        Assert.True(Active("popupLoading"));
        Play("wait 0.6");
        Assert.Equal("gameplay", EngineHost.CurrentScene);
        Assert.Equal(0, menu.selectedLevel);
        Assert.True(Active("Player1"));
        Assert.False(Active("Player0"));
    }

    [Fact]
    public void ALockedLevelOpensTheUnlockDialogAndWithNoAdReadyTheNoAdsPopup()
    {
        // Level 2 is locked for truck 0. Each popup disables the back button's collider until it
        // is closed.
        Fresh("wait 1.1", "tap btnPlay", "tap btnGo", "wait 0.3", "tap 2");
        Assert.True(Active("popupUL"));
        Assert.False(Get<Collider>("btnLBack").enabled);
        Play("tap btnULNo");
        Assert.False(Active("popupUL"));
        Assert.True(Get<Collider>("btnLBack").enabled);
        // With no ad ready, choosing Yes shows the no-ads popup and stays in the menu.
        Play("tap 2", "tap btnULYes");
        Assert.True(Active("popupNoAds"));
        Assert.False(Get<Collider>("btnLBack").enabled);
        Play("tap btnNoAdsOk");
        Assert.False(Active("popupNoAds"));
        Assert.True(Get<Collider>("btnLBack").enabled);
        Assert.Equal("menu", EngineHost.CurrentScene);
    }

    [Fact]
    public void AFinishedAdUnlocksTheLevelWhileASkippedOneDoesNot()
    {
        Fresh("wait 1.1", "tap btnPlay", "tap btnGo", "wait 0.3");
        // A skipped ad leaves the level locked. A finished one unlocks it and saves "no".
        Advertisement.MakeReadyForTest(ShowResult.Skipped);
        Play("tap 3", "tap btnULYes");
        Assert.True(Active("LevelObject"));
        Assert.True(Active("3/lock"));
        Assert.Equal("yes", Common.getGameDictionaryData("level3player0locked"));
        Advertisement.MakeReadyForTest(ShowResult.Finished);
        Play("tap 3", "tap btnULYes");
        Assert.True(Active("3/unlock"));
        Assert.Equal("no", Pref("level3player0locked"));
    }
}
