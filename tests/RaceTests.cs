/*
 * Drives the race end to end through a test session and checks the result. Most tests start a
 * server-backed race, feed it scripted taps, tilts and timed waits through Session.Run, then read
 * live singletons and static state on GameManager, CheckPointsManager, DelegateManager and the UI
 * panels. Because that state is shared, each test sets up its own session before it asserts.
 * Displayed times are compared with lapTime formatted to two decimals, with a colon in place of
 * the point.
 */
using UnityEngine;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Reads the singleton on every access, so it always follows the instance the current session
    /// created.
    /// </summary>
    static UIManager UI { get { return UIManager.Instance; } }

    /// <summary>
    /// Looks up the MotorControl object on every access, so it finds the bike spawned in this race
    /// instead of a stale one.
    /// </summary>
    static Transform Bike { get { return Program.Find<MotorControl>().transform; } }

    /// <summary>
    /// Packs the game-over panel's title, lap time and best time texts into one tuple, so a single
    /// assert compares all three.
    /// </summary>
    static (string, string, string) GameOver()
    {
        return (UI.gameOverPanel.titleText.text, UI.gameOverPanel.lapTimeText.text, UI.gameOverPanel.bestTimeText.text);
    }

    [Fact]
    public void PlayLoadsTheRaceCountsDownThenTheClockRunsAndTheMusicFadesIn()
    {
        using var server = Session.Server();
        Session.Start(server);
        Session.Register();
        // Stored before play is tapped, so the value is already in place when the tap is handled.
        PlayerPrefs.SetInt("HELPSHOW", 0);
        Session.Run("tap MainPanel.OnPlayButtonClick", "wait 3");
        Assert.True(Session.Shown(UI.gameplayPanel));
        Assert.NotNull(Program.Find<BikeSpawnManager>());
        // Three seconds after play the gameplay panel shows but the game is not running yet. It
        // only runs after the next wait.
        Assert.False(GameManager.isGameRunning);

        Session.Run("wait 3");
        var music = SoundManager.Instance.gamePlayMusic;
        Assert.True(GameManager.isGameRunning);
        Assert.True(music.isPlaying);
        Session.Run("wait 1");
        // One second after the race starts, the music volume has reached 1.
        Assert.Equal(1f, music.volume);
        Assert.InRange(GameManager.lapTime, 1, 2);
        // Example: a lapTime of 1.234 formats as "1.23", which becomes "1:23" on the HUD.
        Assert.Equal(GameManager.lapTime.ToString("F2").Replace(".", ":"), UI.gameplayPanel.lapTimeText.text);
    }

    [Fact]
    public void AccelerateMovesTheBikeBrakeStopsItTiltTurnsItAndTheHudFollows()
    {
        using var server = Session.Server();
        Session.Race(server);
        var hud = UI.gameplayPanel;
        Session.Run("tap GameplayPanel.OnAccelDown", "wait 2");
        // Two seconds of acceleration move the bike between 10 and 30 units along z. The HUD speed
        // text must also parse as an integer.
        Assert.InRange(Bike.position.z, 10, 30);
        Assert.InRange(int.Parse(hud.speedText.text), 40, 70);
        Assert.Equal("3", hud.gearText.text);
        // 120 is the lever angle that appears once braking has brought the speed to 0 in the next
        // step.
        Assert.NotEqual(120f, hud.leverTransform.localEulerAngles.z);
        // The map locator image stays within one unit of the bike.
        Assert.InRange(Vector3.Distance(Program.Find<BikeSpawnManager>().mapLocatorImage.position, Bike.position), 0, 1);

        Session.Run("tap GameplayPanel.OnAccelUp", "tap GameplayPanel.OnBreakDown", "wait 2");
        // Braking for two seconds must bring the speed text to "0" and the lever back to 120
        // degrees.
        Assert.Equal(("0", 120f), (hud.speedText.text, hud.leverTransform.localEulerAngles.z));

        Session.Run("tap GameplayPanel.OnBreakUp", "tap GameplayPanel.OnAccelDown", "tilt -0.3", "wait 1");
        // A tilt of -0.3 turns the bike so its yaw wraps below zero into the range 270 to 359.
        Assert.InRange(Bike.eulerAngles.y, 270, 359);
    }

    [Fact]
    public void RidingBackAlongTheTrackShowsWrongWayAndRidingOnHidesIt()
    {
        using var server = Session.Server();
        Session.Race(server);
        var indicator = UI.gameplayPanel.wrongWayIndicator.gameObject;
        // The timings follow the track: after 7.8 seconds riding with tilt 0.5 the bike still
        // faces forward. Two seconds of full opposite tilt then point it backward.
        Session.Run("tap GameplayPanel.OnAccelDown", "tilt 0.5", "wait 7.8");
        Assert.False(indicator.activeSelf);
        Session.Run("tilt -1", "wait 2");
        Assert.True(indicator.activeSelf);
        // Riding on for 4.3 seconds and tilting back to 0.5 must clear the indicator within one
        // second.
        Session.Run("wait 4.3", "tilt 0.5", "wait 1");
        Assert.False(indicator.activeSelf);
    }

    [Fact]
    public void WrongWayIsRidingAgainstTheCheckPointsOrderWhicheverIsNearest()
    {
        using var server = Session.Server();
        Session.Race(server);
        var indicator = UI.gameplayPanel.wrongWayIndicator.gameObject;
        // Beside each checkpoint, facing the way the track goes and then back; the first and the last one
        // join the track's ends.
        var places = new[] { (new Vector3(40, 0, 50), 90f), (new Vector3(100, 0, 10), 180f), (new Vector3(40, 0, -50), 270f) };
        foreach (var (place, heading) in places)
        {
            foreach (var back in new[] { false, true })
            {
                Bike.position = place;
                // Adding 180 degrees reverses the heading, so the indicator must be on exactly
                // when back is true.
                Bike.eulerAngles = new Vector3(0, heading + (back ? 180 : 0), 0);
                // The wait gives the game time to update the indicator after the bike is placed.
                Session.Run("wait 0.6");
                Assert.Equal(back, indicator.activeSelf);
            }
        }
    }

    [Fact]
    public void PauseStopsTheClockResumeGoesOnAndMainMenuGoesBack()
    {
        using var server = Session.Server();
        Session.Race(server);
        Session.Run("tap GameplayPanel.OnAccelDown", "wait 1", "tap GameplayPanel.OnPauseClick");
        // Snapshot of the clock and bike position taken right after pause is tapped.
        var (lap, place) = (GameManager.lapTime, Bike.position);
        Session.Run("wait 2");
        Assert.True(Session.Shown(UI.pausePanel));
        // Over two paused seconds, neither the clock nor the bike's z position may change.
        Assert.Equal((lap, place.z), (GameManager.lapTime, Bike.position.z));

        Session.Run("tap PausePanel.OnResume", "wait 1.5");
        Assert.False(Session.Shown(UI.pausePanel));
        // After resume, the clock must advance between 0.9 and 1.1 seconds during the 1.5 second
        // wait.
        Assert.InRange(GameManager.lapTime - lap, 0.9f, 1.1f);

        Session.Run("tap GameplayPanel.OnPauseClick", "tap PausePanel.OnMainMenu", "wait 4");
        // Leaving the race from the pause panel must restore a time scale of 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Session.Shown(UI.mainPanel));
        Assert.NotNull(Program.Find<UIBikeCamera>());
    }

    [Fact]
    public void ALapPastEveryCheckPointFinishesAndShowsTheGameOverPanelInTheMainMenu()
    {
        using var server = Session.Server();
        Session.Race(server);
        Session.Run("tap GameplayPanel.OnAccelDown", "tilt 0.5", "wait 15");
        Assert.False(GameManager.isGameRunning);
        // The lap and best texts both equal this lap, so in a fresh session the first finish also
        // sets the best time.
        string lap = GameManager.lapTime.ToString("F2").Replace(".", ":");
        Assert.Equal(("LAP FINISHED", lap, lap), GameOver());
        // The music must have stopped within 1.5 seconds of the finish. The panel shows after a
        // further two seconds.
        Session.Run("wait 1.5");
        Assert.False(SoundManager.Instance.gamePlayMusic.isPlaying);
        Session.Run("wait 2");
        Assert.True(Session.Shown(UI.gameOverPanel));
        Assert.NotNull(Program.Find<ShowcaseCamera>());

        Session.Run("tap GameOverPanel.OnMainMenu", "wait 1");
        Assert.True(Session.Shown(UI.mainPanel));
        Assert.False(Session.Shown(UI.gameOverPanel));
    }

    [Fact]
    public void OverTheLineWithACheckPointMissedTheLapGoesOn()
    {
        using var server = Session.Server();
        Session.Race(server);
        int lapStarts = 0;
        // Counts lap start events. The handler is removed before the asserts so it does not stay
        // attached to the static event.
        DelegateManager.OnLapStart counter = () => lapStarts++;
        DelegateManager.onLapStart += counter;
        Session.Run("tap GameplayPanel.OnAccelDown", "tilt 1", "wait 9");
        DelegateManager.onLapStart -= counter;
        // Only the race start counted, so crossing the line with a checkpoint missed did not start
        // a new lap.
        Assert.Equal(1, lapStarts);
        Assert.True(GameManager.isGameRunning);
        Assert.False(Session.Shown(UI.gameOverPanel));
    }

    [Fact]
    public void LapRuleIsOrderFreeAndNeedsEveryCheckPoint()
    {
        using var server = Session.Server();
        Session.Race(server);
        var checkPoints = CheckPointsManager.listOfCheckPoints;
        // Checkpoints are reached out of order and one twice. The lap stays incomplete until
        // checkpoint 1 is also reached, and a lap start clears the set again.
        DelegateManager.RaiseOnCheckPointReached(checkPoints[2]);
        DelegateManager.RaiseOnCheckPointReached(checkPoints[0]);
        DelegateManager.RaiseOnCheckPointReached(checkPoints[2]);
        Assert.False(CheckPointsManager.CheckForLapComplete());
        DelegateManager.RaiseOnCheckPointReached(checkPoints[1]);
        Assert.True(CheckPointsManager.CheckForLapComplete());
        DelegateManager.RaiseOnLapStart();
        Assert.False(CheckPointsManager.CheckForLapComplete());
    }

    [Fact]
    public void BestTimeOfTheDayIsTheFirstLapThenOnlyAFasterOne()
    {
        // Runs without a server, because only the lap-complete handling is exercised.
        Session.Start();
        // Trace: 20 gives "20:00". 25 is slower, so it stays "20:00". 18.5 formats as "18.50" and
        // shows as "18:50".
        foreach (var (lap, best) in new[] { (20f, "20:00"), (25f, "20:00"), (18.5f, "18:50") })
        {
            GameManager.lapTime = lap;
            DelegateManager.RaiseOnLapComplete();
            Assert.Equal(best, UI.gameOverPanel.bestTimeText.text);
        }
        // The stored best time follows the fastest lap.
        Assert.Equal(18.5f, PlayerPrefs.GetFloat(GameManager.HIGHSCORETEXT));
    }

    [Fact]
    public void RunningIntoTheBarrierIsGameOverWithThePopup()
    {
        using var server = Session.Server();
        Session.Race(server);
        Session.Run("tap GameplayPanel.OnAccelDown", "tilt -0.5", "wait 5");
        Assert.False(GameManager.isGameRunning);
        // A crash leaves both time texts at "NOT SET".
        Assert.Equal(("GAME OVER", "NOT SET", "NOT SET"), GameOver());
        Assert.Equal("OOPS YOU CRASHED!", UI.messagePopup.titleText.text);
        Session.Run("wait 3");
        Assert.True(Session.Shown(UI.gameOverPanel));
    }

    [Fact]
    public void GameOverPanelReplaysAndSharesTheScreenshotAfterAFacebookSignIn()
    {
        using var server = Session.Server();
        Session.Race(server);
        // The popup from the crash is closed before the game-over panel is used.
        Session.Run("tap GameplayPanel.OnAccelDown", "tilt -0.5", "wait 8", "tap Popup.ClosePopup", "wait 0.5");
        // The first share tap only signs in, showing no popup. The second tap posts.
        Session.Run("tap GameOverPanel.OnFBShare", "wait 0.5");
        Assert.False(Session.Shown(UI.messagePopup));
        Assert.Equal("LOCAL PLAYER", FacebookManager.Instance.name);
        Session.Run("tap GameOverPanel.OnFBShare", "wait 0.5");
        Assert.Equal("POST SUCCESS", UI.messagePopup.titleText.text);

        // Six seconds after replay, a new race is running.
        Session.Run("tap Popup.ClosePopup", "wait 0.5", "tap GameOverPanel.OnReplay", "wait 6");
        Assert.True(GameManager.isGameRunning);
        Assert.True(Session.Shown(UI.gameplayPanel));
    }

    [Fact]
    public void AfterAFinishTheLeaderboardSyncSendsThatLapsBestTime()
    {
        using var server = Session.Server();
        Session.Race(server);
        // Nineteen seconds with tilt 0.5 finish a lap before returning to the main menu.
        Session.Run("tap GameplayPanel.OnAccelDown", "tilt 0.5", "wait 19", "tap GameOverPanel.OnMainMenu", "wait 1");
        Session.Run("tap MainPanel.OnLeaderBoardClick", "wait 1", "tap LeaderboardManager.OnSyncScore", "wait 1");
        Assert.Equal("SUCCESS", UI.messagePopup.titleText.text);
        // The expected row takes the best time text and turns the colon back into a point, so
        // "18:50" becomes "18.50".
        Assert.Equal("1 ASHA " + UI.gameOverPanel.bestTimeText.text.Replace(":", "."), Session.Rows());
    }
}
