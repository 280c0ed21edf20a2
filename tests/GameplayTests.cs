/*
 * Plays the gameplay scene through the Driver's typed commands and checks how the truck, controls,
 * cameras, pause menu, countdown and end popups respond. Each test starts with Drive, which walks
 * the menus with a chosen truck index and level. The tests share one host, PlayerPrefs and the
 * static game table, so assembly-wide parallelization is turned off. A test that edits the table
 * restores it in a finally block, or edits it on purpose for its own run.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Driver;

public class GameplayTests
{
    [Fact]
    public void GameplayPlacesTheTruckWithSnowLevelNumberCountdownAndAFollowingCamera()
    {
        // Truck 3 on level 0 must sit on level 0's start marker, and level 0 shows snow.
        Drive(3, 0);
        var truck = Find("Player3").transform;
        Assert.Equal(Find("start0").transform.position, truck.position);
        Assert.True(Active("snow"));
        Assert.Equal("1", Get<TextMesh>("tmLevel").text);
        Assert.Equal("02:00", Get<TextMesh>("tmTime").text);
        var cam = Find("Main Camera").transform.position;
        // The follow camera stays 19.5 units behind the truck on z and 12 above it, checked to two
        // decimals.
        Assert.Equal(-19.5f, cam.z - truck.position.z, 2);
        Assert.Equal(12, cam.y - truck.position.y, 2);
    }

    [Fact]
    public void PedalsKeysTurnButtonsGearAndBrakeLightsDriveTheTruck()
    {
        // Half a second on the accelerate button must move the truck past z = 1 and clear every
        // rigidbody constraint.
        Drive(0, 0, "down btnAccelerate", "wait 0.5");
        var truck = Find("Player0");
        var engine = truck.GetComponent<AudioSource>();
        Assert.True(truck.transform.position.z > 1);
        Assert.Equal(RigidbodyConstraints.None, truck.GetComponent<Rigidbody>().constraints);
        Assert.True(engine.isPlaying && engine.pitch > 1.2f);
        // Steering left for 0.3 s turns the heading to just below 360 degrees, inside 270–359.9,
        // and pressing the brake turns the brake light on.
        Play("down btnLeft", "wait 0.3", "up btnLeft", "up btnAccelerate", "down btnBrake");
        Assert.InRange(truck.transform.eulerAngles.y, 270, 359.9f);
        Assert.True(Get<Light>("Left_Light").enabled);
        // Once the brake is released the light goes off, and by then motorSpeed has dropped to 0.
        Play("wait 1", "up btnBrake");
        Assert.False(Get<Light>("Right_Light").enabled);
        Assert.Equal(0, (int)truck.GetComponent<Car>().motorSpeed);
        float z = truck.transform.position.z;
        // The gearbox tap selects reverse, so holding UpArrow now lowers z and plays the reverse
        // sound.
        Play("tap btnGearBox", "keydown UpArrow", "wait 0.5");
        Assert.Equal("gearReverse", Get<Renderer>("btnGearBox").material.name);
        Assert.True(Get<controls>("controlsUI").auTruckReverse.isPlaying);
        Assert.True(truck.transform.position.z < z);
    }

    [Fact]
    public void TheWheelIsGrabbedOnlyInsideItsRectTurnsTheTruckAndReturnsToZeroWhenLetGoBesideTheHorn()
    {
        // Control layout 2 is chosen from the pause menu, because that layout is the one that
        // shows the wheel.
        Drive(0, 0, "tap btnPause", "tap btnControl2", "tap btnResume", "keydown UpArrow", "wait 0.5");
        var wheel = Get<SteeringControl>("btnSteering");
        // x = 900 lies outside the wheel's screen rect, so dragging from there leaves the angle at
        // 0. At x = 743, inside the rect, the same drag turns the wheel past 30 degrees and steers
        // the truck left.
        Play("touch began 900 500", "touch moved 850 480", "wait 0.1");
        Assert.Equal(0, wheel.wheelAngle);
        Play("touch ended 850 480", "touch began 743 500", "touch moved 700 480", "wait 0.5");
        Assert.True(wheel.wheelAngle > 30);
        Assert.InRange(Find("Player0").transform.eulerAngles.y, 270, 359.9f);
        // After the finger lifts, one second is enough for the wheel to return to 0. The horn tap
        // beside it plays the horn without grabbing the wheel.
        Play("touch ended 700 480", "wait 1", "tap btnhorn");
        Assert.Equal(0, wheel.wheelAngle);
        Assert.True(Get<controls>("controlsUI").auHorn.isPlaying);
    }

    [Fact]
    public void CamButtonSwitchesToTheTopCameraAndBack()
    {
        // With the top camera on, the main camera sits 14 above the truck. After switching back it
        // sits 7 above.
        Drive(2, 0, "tap btncam");
        var truck = Find("Player2").transform.position;
        Assert.True(Get<Camera>("TopCamera").enabled);
        Assert.False(Get<Camera>("Main Camera").enabled);
        Assert.Equal(25, Find("TopCamera").transform.localPosition.y);
        Assert.Equal(truck.y + 14, Find("Main Camera").transform.position.y, 3);
        Play("tap btncam");
        Assert.True(Get<Camera>("Main Camera").enabled);
        Assert.Equal(truck.y + 7, Find("Main Camera").transform.position.y, 3);
    }

    [Fact]
    public void SevenSecondsStoppedShowsTheResetButtonWhichReloadsTheLevel()
    {
        // A short UpArrow press, then the truck stands still. The reset button is still hidden at
        // 6.5 s and shown at 7.5 s.
        Drive(0, 0, "key UpArrow", "wait 6.5");
        Assert.False(Active("btnReset"));
        Play("wait 1");
        Assert.True(Active("btnReset"));
        // The reload is only visible in the host's console log, so Output captures it.
        string log = Output(() => Play("tap btnReset", "wait 0.1"));
        Assert.Contains("[scene] gameplay", log);
        Assert.False(Active("btnReset"));
    }

    [Fact]
    public void PauseButtonPKeyAndBackgroundOpenSettingsThatResumeOrLeave()
    {
        // Reverse is running when pause is tapped. timeScale 0 must freeze the truck's z and stop
        // the reverse sound.
        Drive(0, 0, "tap btnGearBox", "keydown UpArrow", "wait 0.3", "tap btnPause");
        var truck = Find("Player0").transform;
        var reverse = Get<controls>("controlsUI").auTruckReverse;
        float z = truck.position.z;
        Assert.True(Active("popupSettings"));
        Assert.Equal(0, Time.timeScale);
        Play("wait 0.3");
        Assert.Equal(z, truck.position.z);
        Assert.False(reverse.isPlaying);
        // Resuming while UpArrow is still held restarts the reverse sound. The popup is checked as
        // closed and the time scale back to 1 after the key is released.
        Play("tap btnResume");
        Assert.True(reverse.isPlaying);
        Play("keyup UpArrow");
        Assert.False(Active("popupSettings"));
        Assert.Equal(1, Time.timeScale);
        Play("key P");
        Assert.True(Active("popupSettings"));
        // A host pause followed by resume opens the settings popup again, even though it was just
        // dismissed.
        Play("tap btnResume", "pause", "resume");
        Assert.True(Active("popupSettings"));
        // The sound toggle inside settings stores GameSound as "0", the same key the menu's sound
        // button uses.
        Play("tap btnSound");
        Assert.Equal("soundOff", Get<Renderer>("popupSettings/btnSound/img").material.name);
        Assert.Equal("0", Pref("GameSound"));
        Play("tap btnLevels", "wait 0.1");
        Assert.Equal("menu", EngineHost.CurrentScene);
        Assert.True(Active("LevelObject"));
    }

    [Fact]
    public void EachLayoutAndSideShowsItsControls()
    {
        // Layout 1 hides both turn buttons and the wheel and moves the brake to x = -1.35.
        Drive(0, 0, "tap btnPause", "tap btnControl1");
        Assert.False(Active("btnLeft"));
        Assert.False(Active("btnSteering"));
        Assert.Equal(-1.35f, Find("btnBrake").transform.localPosition.x, 3);
        Assert.Equal("optionOn", Get<Renderer>("btnControl1").material.name);
        Play("tap btnControl2");
        Assert.True(Active("btnSteering") && Active("btnhorn"));
        Assert.False(Active("btnRight"));
        // Side 1 mirrors the layout: the wheel moves to x = 1.16 and the gearbox to -1.366.
        Play("tap btnSide1");
        Assert.Equal(1.16f, Find("btnSteering").transform.localPosition.x, 3);
        Assert.Equal(-1.366f, Find("btnGearBox").transform.localPosition.x, 3);
        Assert.Equal("optionOn", Get<Renderer>("btnSide1").material.name);
        Play("tap btnControl0");
        Assert.True(Active("btnLeft"));
        Assert.False(Active("btnSteering"));
        Assert.Equal(.8f, Find("btnLeft").transform.localPosition.x, 3);
    }

    [Fact]
    public void SensitivityStopsAtZeroAndAtEverySegmentLit()
    {
        // Before any taps, segment 4 is lit and segment 5 is not. Six minus taps reach the floor
        // of 0 with segment 0 unlit. Eleven plus taps from 0 are more than needed and stop at 5,
        // which is saved and lights segment 9.
        Drive(0, 0, "tap btnPause");
        var c = Get<controls>("controlsUI");
        Assert.Equal("orange", Get<Renderer>("segment4").material.name);
        Assert.Equal("white", Get<Renderer>("segment5").material.name);
        for (int i = 0; i < 6; i++) Play("tap btnMins");
        Assert.Equal(0, c.steeringSensitivityValue);
        Assert.Equal("white", Get<Renderer>("segment0").material.name);
        for (int i = 0; i < 11; i++) Play("tap btnPlus");
        Assert.Equal(5, c.steeringSensitivityValue);
        Assert.Equal("5", Pref("SteeringSensitivity"));
        Assert.Equal("orange", Get<Renderer>("segment9").material.name);
    }

    [Fact]
    public void CountdownShowsMinutesAndSecondsAndEndsTheRunOnceAtZero()
    {
        // Level 0 gets a one-second countdown; the finally block puts back the default of 120 so
        // later tests see it.
        Common.changeGameDictionary("level0time", "1");
        try
        {
            Drive(0, 0, "keydown UpArrow", "wait 0.5");
            // Half a second into a one-second run, the display already reads "00:00".
            Assert.Equal("00:00", Get<TextMesh>("tmTime").text);
            // Time runs out and the cargo is lost in the same run. GAME-OVER must still be logged
            // exactly once, and the popup is shown only after the extra wait.
            string log = Output(() => Play("wait 1", "keyup UpArrow", "exit cargoBed cargo", "wait 3"));
            Assert.Single(Regex.Matches(log, "GAME-OVER"));
            Assert.False(Active("popupGameOver"));
            Play("wait 1");
            Assert.True(Active("popupGameOver"));
        }
        finally
        {
            Common.changeGameDictionary("level0time", "120");
        }
    }

    [Fact]
    public void LostCargoShowsGameOverWithTheTotalAfterFourSeconds()
    {
        Drive(0, 0);
        // totalratings is set before the loss so the popup's total can be checked against a known
        // value.
        PlayerPrefs.SetInt("totalratings", 42);
        // The popup is still hidden 3.9 s after the cargo leaves the bed and shown by 4.1 s. Until
        // then the accelerate collider is already off.
        Play("exit cargoBed cargo", "wait 3.9");
        Assert.False(Active("popupGameOver"));
        Assert.False(Get<Collider>("btnAccelerate").enabled);
        Play("wait 0.2");
        Assert.True(Active("popupGameOver"));
        Assert.Equal("Total Ratings: 42", Get<TextMesh>("tmLFTotal").text);
        Play("tap btnLFHome", "wait 0.1");
        Assert.Equal("menu", EngineHost.CurrentScene);
        Assert.True(Active("MenuObject"));
    }

    [Fact]
    public void FinishRatesSavesTheTotalUnlocksForThisTruckReportsAndGoesToTheNextLevel()
    {
        // Truck 1 drives for a second so some time has passed on the clock before the finish
        // trigger.
        Drive(1, 0, "keydown UpArrow", "wait 1", "keyup UpArrow");
        PlayerPrefs.SetInt("totalratings", 40);
        string log = Output(() => Play("exit finish Player1"));
        double left = Get<controls>("controlsUI").tsTimeLeft.TotalSeconds;
        // The rating is 120 divided by the seconds left, times 200, rounded. For example, 118 s
        // left gives 203.39, which rounds to 203.
        int rating = Mathf.RoundToInt((float)(120 / left * 100 * 2));
        Assert.Equal("Level Ratings: " + rating, Get<TextMesh>("tmLCRatings").text);
        Assert.Equal("Total Ratings: " + (40 + rating), Get<TextMesh>("tmLCTotal").text);
        // The new total, 40 plus the rating, is both shown and reported to the social service.
        Assert.Contains("[social] report score " + (40 + rating), log);
        // Only the truck that finished gets level 1 unlocked; truck 0 stays locked.
        Assert.Equal("no", Pref("level1player1locked"));
        Assert.Equal("yes", Pref("level1player0locked"));
        Play("tap btnLCNextLevel", "wait 0.1");
        // Next level loads level 1 directly, without snow and with the truck on start1.
        Assert.Equal(1, menu.selectedLevel);
        Assert.False(Active("snow"));
        Assert.Equal(Find("start1").transform.position, Find("Player1").transform.position);
    }

    [Fact]
    public void TheLastLevelUnlocksNothingItsNextShowsTheGameEndPopupAndPDoesNotPause()
    {
        // Level 29 is unlocked for truck 2 in the shared table, so Drive can open the last level.
        Common.changeGameDictionary("level29player2locked", "no");
        Drive(2, 29, "exit finish Player2", "key P");
        Assert.True(Active("popupLevelClear"));
        Assert.False(Active("popupSettings"));
        // Finishing the last level writes no level-30 entry, and P does nothing while the
        // level-clear popup is up.
        Assert.Equal("(none)", Pref("level30player2locked"));
        // On the last level, Next shows the game-end popup instead of loading another level.
        Play("tap btnLCNextLevel");
        Assert.True(Active("popupgameend"));
        Assert.False(Active("popupLevelClear"));
        Play("tap btnGELevel", "wait 0.1");
        Assert.True(Active("LevelObject"));
    }
}
