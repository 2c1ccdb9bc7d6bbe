/*
 * Checks the main menu without a server: the state right after Session.Start, switching bikes, the
 * showcase camera's drag and idle turn, the help and contest pages, and what Play and the
 * leaderboard do when nobody is signed in or nothing answers. The assembly attribute in this file
 * turns off parallel runs for the whole test assembly, so these tests and AccountTests, which all
 * go through the static UIManager.Instance, GameManager and PlayerPrefs, never run at the same
 * time.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    static UIManager UI { get { return UIManager.Instance; } }

    [Fact]
    public void StartShowsBikeOneAndTheHelmetAdvisoryThatCloses()
    {
        Session.Start();
        Assert.Equal("BIKE 1", UI.mainPanel.bikeNameText.text);
        // Alpha 1 means the helmet advisory is fully visible at start.
        Assert.Equal(1f, UI.wearHelmetPopup.thisPanel.alpha);

        Session.Run("tap WearHelmetPopup.ClosePopup", "wait 0.5");
        Assert.False(Session.Shown(UI.wearHelmetPopup));
        Assert.True(Session.Shown(UI.mainPanel));
    }

    [Fact]
    public void NextAndPreviousShowTheOtherBikeAndWrapAround()
    {
        Session.Start();
        Session.Run("tap MainPanel.OnNextBikeClick", "wait 1");
        // currentSelectedBike counts from zero, so BIKE 2 has index 1.
        Assert.Equal(("BIKE 2", "ENGINE TYPE 2", "CYLINDER TYPE 2", 1), (UI.mainPanel.bikeNameText.text, UI.mainPanel.engineTypeText.text, UI.mainPanel.cyclinderTypeText.text, GameManager.currentSelectedBike));
        Session.Run("tap MainPanel.OnNextBikeClick", "wait 1");
        // Next on the second bike wraps back to BIKE 1.
        Assert.Equal("BIKE 1", UI.mainPanel.bikeNameText.text);
        Session.Run("tap MainPanel.OnPreviousBike", "wait 1");
        // Previous on BIKE 1 wraps round to the last bike, index 1.
        Assert.Equal(("BIKE 2", 1), (UI.mainPanel.bikeNameText.text, GameManager.currentSelectedBike));
    }

    [Fact]
    public void DragTurnsTheShowcaseAndWithNoTouchItTurnsSlowly()
    {
        Session.Start();
        var showcase = Program.Find<ShowcaseCamera>().transform;
        float before = showcase.localEulerAngles.y;
        Session.Run("drag 300 0");
        // Repeat keeps the turn positive across the 360 mark: a move from 350 to 10 gives
        // Repeat(-340, 360) = 20.
        float dragged = Mathf.Repeat(showcase.localEulerAngles.y - before, 360);
        Session.Run("wait 3");
        float idle = showcase.localEulerAngles.y;
        Session.Run("wait 1");
        // The idle turn is measured over one second, starting 3 s after the drag, with no touch
        // held.
        float idleTurn = Mathf.Repeat(showcase.localEulerAngles.y - idle, 360);

        Assert.InRange(dragged, 20, 180);
        Assert.InRange(idleTurn, 0.5f, 10);
    }

    [Fact]
    public void HelpShowsTheMobileScreenAndTheContestPopupOpensItsPages()
    {
        Session.Start();
        Session.Run("tap MainPanel.OnHelp", "wait 0.5");
        Assert.True(UI.helpPanel.mobileScreen.activeInHierarchy);
        Assert.False(UI.helpPanel.standaloneScreen.activeSelf);

        Session.Run("tap HelpPanel.ShowAboutContest", "wait 0.5");
        Assert.False(Session.Shown(UI.helpPanel));
        string output = Session.Run("tap AboutContestPanel.OnOpenLeaderboardURL", "tap AboutContestPanel.OnOpenSiteURL", "tap AboutContestPanel.ClosePopup", "wait 0.5");
        // Session.Run returns the run's output, where each opened link shows as an OpenURL line.
        Assert.Contains("OpenURL http://www.bikefest.example/leaderboard.php", output);
        Assert.Contains("OpenURL http://www.bikefest.example/about-us.php", output);
        Assert.False(Session.Shown(UI.aboutContestPanel));
    }

    [Fact]
    public void PlaySignedOutAsksToSignInAndClosingThePopupOpensSignIn()
    {
        Session.Start();
        Session.Run("tap MainPanel.OnPlayButtonClick", "wait 0.5");
        Assert.Equal("SIGNIN REQUIRED", UI.messagePopup.titleText.text);

        Session.Run("tap Popup.ClosePopup", "wait 0.5");
        Assert.False(Session.Shown(UI.messagePopup));
        Assert.True(Session.Shown(UI.signInPanel));
    }

    [Fact]
    public void LeaderboardWithNoServerSaysWhyInAPopup()
    {
        Session.Start();
        Session.Run("tap MainPanel.OnLeaderBoardClick", "wait 1");
        Assert.True(Session.Shown(UI.leaderBoardPanel));
        Assert.Equal(("OPERATION FAILED!", "PLEASE TRY AGAIN AFTER SOMETIME."), (UI.messagePopup.titleText.text, UI.messagePopup.msgText.text));
        Assert.False(Session.Shown(UI.waitLoaderPanel));
    }
}
