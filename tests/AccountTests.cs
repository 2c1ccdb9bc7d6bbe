/*
 * Drives the account flows end to end through scripted steps: each test calls Session.Start,
 * usually with a disposable server from Session.Server, feeds Session.Run taps, typed fields and
 * waits, then checks the message popup, which panels are shown and GameManager.userData. Popup
 * pairs the popup's title and message so one assertion can check both. The waits between steps let
 * time pass in the session, so that replies and panel changes are in place before the next step or
 * assertion reads them.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class AccountTests
{
    static UIManager UI { get { return UIManager.Instance; } }

    static (string, string) Popup()
    {
        return (UI.messagePopup.titleText.text, UI.messagePopup.msgText.text);
    }

    [Fact]
    public void RegisterChecksTheFormSignsThePlayerInAndRefusesTheSameEmail()
    {
        using var server = Session.Server();
        Session.Start(server);
        Session.Run(Session.RegistrationForm);
        // An address with nothing after the domain name, such as asha@example, is refused with
        // INVALID DETAILS; the other fields are the ones Session.RegistrationForm filled in.
        Session.Run("type RegistrationPanel.email asha@example", "tap RegistrationPanel.OnSubmit", "wait 0.5");
        Assert.Equal("INVALID DETAILS", Popup().Item1);

        Session.Run("tap Popup.ClosePopup", "wait 0.5", "type RegistrationPanel.email asha@example.com", "tap RegistrationPanel.OnSubmit", "wait 1");
        Assert.Equal("SUCCESS!", Popup().Item1);
        Assert.False(Session.Shown(UI.registrationPanel));
        // Registering signs the player in at once; id 1 is expected for the first account on a
        // fresh server, and Female and Pune are the values the registration form supplied.
        Assert.Equal((true, "1", Gender.Female, "Pune"), (GameManager.userData.loginStatus, GameManager.userData.userId, GameManager.userData.gender, GameManager.userData.cityToplay));

        Session.Run("tap Popup.ClosePopup", "wait 0.5");
        Session.Run(Session.RegistrationForm);
        Session.Run("tap RegistrationPanel.OnSubmit", "wait 1");
        Assert.Equal(("REGISTRATION FAILED!", "THIS EMAIL ID IS ALREADY REGISTERED."), Popup());
    }

    [Fact]
    public void SignInNeedsAnEmailAndFillsThePlayersDetails()
    {
        using var server = Session.Server();
        Session.Start(server);
        Session.Register();
        Session.Run(Session.SignIn(""));
        Assert.Equal("INVALID EMAIL ID", Popup().Item1);

        Session.Run("tap Popup.ClosePopup", "wait 0.5", "type SignInPanel.emailInput nobody@example.com", "tap SignInPanel.OnSubmit", "wait 1");
        Assert.Equal(("LOGIN FAILED!", "THIS EMAIL ID IS NOT REGISTERED."), Popup());
        // A refused sign-in leaves loginStatus false.
        Assert.False(GameManager.userData.loginStatus);

        Session.Run("tap Popup.ClosePopup", "wait 0.5", "type SignInPanel.emailInput asha@example.com", "tap SignInPanel.OnSubmit", "wait 1");
        Assert.Equal("LOGGED IN!", Popup().Item1);
        Assert.False(Session.Shown(UI.signInPanel));
        var user = GameManager.userData;
        // Name, city and mobile come back from the account Session.Register made, since the
        // sign-in form only had the email typed in.
        Assert.Equal((true, "1", "Asha", Gender.Female, "Pune", "5550100"), (user.loginStatus, user.userId, user.userName, user.gender, user.city, user.mobile));
    }

    [Fact]
    public void AfterSignInPlayShowsHelpTheFirstTimeAndTheLoaderAfterThat()
    {
        using var server = Session.Server();
        Session.Start(server);
        Session.Register();
        Session.Run(Session.SignIn("asha@example.com"));
        Session.Run("tap Popup.ClosePopup", "wait 0.5", "tap MainPanel.OnPlayButtonClick", "wait 0.5");
        // The first Play after signing in opens help instead of the loader.
        Assert.True(Session.Shown(UI.helpPanel));

        Session.Run("tap HelpPanel.ClosePopup", "wait 0.5", "tap MainPanel.OnPlayButtonClick", "wait 0.6");
        Assert.True(Session.Shown(UI.loader));
        Assert.True(UI.loader.startPanel.activeSelf);
        Assert.False(Session.Shown(UI.mainPanel));
    }

    [Fact]
    public void LeaderboardListsPlayersBestFirstAndSyncSendsTheBestTimeOfTheDay()
    {
        using var server = Session.Server();
        Session.Start(server);
        Session.Run(Session.RegistrationForm);
        Session.Run("type RegistrationPanel.name Ravi", "type RegistrationPanel.email ravi@example.com", "tap RegistrationPanel.OnSubmit", "wait 1", "tap Popup.ClosePopup", "wait 0.5");
        // 50 stands for Ravi's best time; the sync a few steps later sends it under his account.
        PlayerPrefs.SetFloat(GameManager.HIGHSCORETEXT, 50f);
        Session.Run("tap MainPanel.OnLeaderBoardClick", "wait 1", "tap LeaderboardManager.OnSyncScore", "wait 1", "tap Popup.ClosePopup", "tap LeaderboardPanel.ClosePopup", "wait 0.5");
        Session.Register();
        Session.Run(Session.SignIn("asha@example.com"));
        Session.Run("tap Popup.ClosePopup", "wait 0.5", "tap MainPanel.OnLeaderBoardClick", "wait 1");
        // Only Ravi has synced, so there is one row, laid out as rank, upper-case name and time
        // with two decimals.
        Assert.Equal("1 RAVI 50.00", Session.Rows());

        Session.Run("tap LeaderboardManager.OnSyncScore", "wait 1");
        // Before any finish is stored under today's key, the sync is refused with LAP NOT COMPLETE
        // and the sync button is hidden.
        Assert.Equal(("LAP NOT COMPLETE", false), (Popup().Item1, UI.leaderBoardPanel.GetComponent<LeaderboardManager>().syncButton.activeSelf));

        // The key that GameManager builds at a finish; the time is sent with a point where the device writes a comma.
        PlayerPrefs.SetFloat(GameManager.HIGHSCORETEXTCONST + DateTime.UtcNow.ToShortDateString() + "2", 42.5f);
        var culture = CultureInfo.CurrentCulture;
        // de-DE formats 42.5 as 42,5, so this step checks that the upload does not depend on the
        // current culture; finally restores the culture for the tests that follow.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Session.Run("tap Popup.ClosePopup", "wait 0.5", "tap LeaderboardManager.OnSyncScore", "wait 1");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal("SUCCESS", Popup().Item1);
        // Lower times rank higher: Asha's 42.50 comes before Ravi's 50.00.
        Assert.Equal("1 ASHA 42.50, 2 RAVI 50.00", Session.Rows());
    }

    [Fact]
    public void ARequestsTimeoutDoesNotStopTheNextRequest()
    {
        // Each reply takes 2 s, and each second request still runs when the first one's 15 s timeout ends.
        using var server = Session.Server(2000);
        Session.Start(server);
        Session.Run(Session.RegistrationForm);
        Session.Run("tap RegistrationPanel.OnSubmit", "wait 3", "tap Popup.ClosePopup", "wait 0.5");
        Session.Run(Session.RegistrationForm);
        // Timing from this submit: its reply lands after 2 s, then 3 + 11 = 14 s pass before
        // Ravi's submit, whose reply arrives at 16 s, so this request's 15 s timeout runs out
        // while Ravi's request is still pending.
        Session.Run("tap RegistrationPanel.OnSubmit", "wait 3", "tap Popup.ClosePopup", "wait 11", "type RegistrationPanel.email ravi@example.com", "tap RegistrationPanel.OnSubmit", "wait 3");
        Assert.Equal("SUCCESS!", Popup().Item1);

        Session.Run("tap Popup.ClosePopup", "wait 0.5", "tap MainPanel.OnSignIn", "wait 0.5", "type SignInPanel.emailInput nobody@example.com", "tap SignInPanel.OnSubmit", "wait 3");
        // The same 14 s gap as above: the refused sign-in's timeout ends 1 s into the next
        // sign-in's 2 s reply.
        Session.Run("tap Popup.ClosePopup", "wait 11", "type SignInPanel.emailInput asha@example.com", "tap SignInPanel.OnSubmit", "wait 3");
        Assert.Equal("LOGGED IN!", Popup().Item1);

        PlayerPrefs.SetFloat(GameManager.HIGHSCORETEXT, 42.5f);
        // The leaderboard request starts at 0 s and the sync at 14 s, so the first one's timeout
        // at 15 s falls inside the sync's reply, which lands at 16 s.
        Session.Run("tap Popup.ClosePopup", "wait 0.5", "tap MainPanel.OnLeaderBoardClick", "wait 14", "tap LeaderboardManager.OnSyncScore", "wait 3");
        Assert.Equal("SUCCESS", Popup().Item1);
    }

    [Fact]
    public void WaitLoaderShowsWhileARequestRunsAndHidesAfter()
    {
        using var server = Session.Server();
        Session.Start(server);
        // [..^1] drops the sign-in script's last step, so the wait loader is checked while the
        // reply is still due; the next one-second wait lets it arrive.
        Session.Run(Session.SignIn("asha@example.com")[..^1]);
        Assert.True(Session.Shown(UI.waitLoaderPanel));
        Session.Run("wait 1");
        Assert.False(Session.Shown(UI.waitLoaderPanel));
    }

    [Fact]
    public void FailedRequestsAndRefusalsSayWhy()
    {
        // No server is given, so requests fail and each flow reports PLEASE TRY AGAIN.
        Session.Start();
        Session.Run(Session.SignIn("asha@example.com"));
        Assert.Equal(("LOGIN FAILED!", "PLEASE TRY AGAIN."), Popup());
        Session.Run("tap Popup.ClosePopup", "tap SignInPanel.ClosePopup", "wait 0.5");
        Session.Run(Session.RegistrationForm);
        Session.Run("tap RegistrationPanel.OnSubmit", "wait 1");
        Assert.Equal(("REGISTRATION FAILED!", "PLEASE TRY AGAIN."), Popup());

        // A server is attached only for this registration, which signs the player in, and is
        // disposed at the end of the block.
        using (var server = Session.Server())
        {
            Session.Use(server);
            Session.Run("tap Popup.ClosePopup", "wait 0.5", "tap RegistrationPanel.OnSubmit", "wait 1");
        }
        // The server restarted and no longer knows the signed-in player.
        using var restarted = Session.Server();
        Session.Use(restarted);
        PlayerPrefs.SetFloat(GameManager.HIGHSCORETEXT, 42.5f);
        Session.Run("tap Popup.ClosePopup", "wait 0.5", "tap MainPanel.OnLeaderBoardClick", "wait 1", "tap LeaderboardManager.OnSyncScore", "wait 1");
        // The message names the refusal, UNKNOWN USER ID OR SCORE, instead of the PLEASE TRY AGAIN
        // given for a request that fails.
        Assert.Equal(("SYNC FAILED!", "UNKNOWN USER ID OR SCORE."), Popup());
    }
}
