using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Facebook;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using UnityEngine;

/// <summary>
/// Starts the game as the console start does, signed out and with no prefs, and runs typed commands.
/// </summary>
static class Session
{
    public static void Start(WebApplication server = null)
    {
        PlayerPrefs.DeleteAll();
        FB.Logout();
        GameManager.isGameRunning = false;
        Use(server);
        Program.Start();
    }

    /// <summary>
    /// Points the game's requests at the server and has it trusted, as the https_proxy and SSL_CERT_FILE settings
    /// do; with none, at a closed port.
    /// </summary>
    public static void Use(WebApplication server)
    {
        HttpClient.DefaultProxy = new WebProxy(server == null ? "http://127.0.0.1:1" : server.Urls.First().Replace("https:", "http:"));
        Environment.SetEnvironmentVariable("SSL_CERT_FILE", Path.GetFullPath("game-server.pem"));
    }

    /// <summary>
    /// The stand-in game server on a free loopback port, with no players, that waits delay milliseconds before each reply.
    /// </summary>
    public static WebApplication Server(int delay = 0)
    {
        var server = GameServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
        server.Use(async (context, next) =>
        {
            await System.Threading.Tasks.Task.Delay(delay);
            await next();
        });
        server.Start();
        // The first https request of a process takes about a second to set up, which a test's wait would count.
        Use(server);
        var request = new WWW("https://www.racegame.example/leaderboard-revfest.php");
        while (!request.isDone)
            System.Threading.Thread.Sleep(10);
        return server;
    }

    public static readonly string[] RegistrationForm =
    {
        "tap MainPanel.OnRegister", "wait 0.5", "tap RegistrationPanel.OpenGenderSelection", "tap RegistrationPanel.FemaleSelected",
        "type RegistrationPanel.name Asha", "type RegistrationPanel.email asha@example.com", "type RegistrationPanel.mobile 5550100",
        "type RegistrationPanel.address 1 Hill Road", "type RegistrationPanel.city Pune", "type RegistrationPanel.state MH", "type RegistrationPanel.wantedCity Pune"
    };

    public static string[] SignIn(string email)
    {
        return new[] { "tap MainPanel.OnSignIn", "wait 0.5", "type SignInPanel.emailInput " + email, "tap SignInPanel.OnSubmit", "wait 1" };
    }

    /// <summary>
    /// Registers Asha, who is then signed in, and closes the popup.
    /// </summary>
    public static void Register()
    {
        Run(RegistrationForm);
        Run("tap RegistrationPanel.OnSubmit", "wait 1", "tap Popup.ClosePopup", "wait 0.5");
    }

    /// <summary>
    /// Registers, taps Play past the help panel and waits until the countdown has ended and the race runs.
    /// </summary>
    public static void Race(WebApplication server)
    {
        Start(server);
        Register();
        PlayerPrefs.SetInt("HELPSHOW", 0);
        Run("tap MainPanel.OnPlayButtonClick", "wait 6");
    }

    /// <summary>
    /// Runs the commands and returns what they printed.
    /// </summary>
    public static string Run(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var command in commands)
                Program.Run(command);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static bool Shown(Component panel)
    {
        return panel.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// The leaderboard's rows as rank, name and score, separated by commas.
    /// </summary>
    public static string Rows()
    {
        var rows = new System.Collections.Generic.List<string>();
        foreach (Transform row in UIManager.Instance.leaderBoardPanel.GetComponent<LeaderboardManager>().grid)
        {
            var data = row.GetComponent<LeaderboardUserData>();
            rows.Add(data.rank.text + " " + data.userName.text.ToUpper() + " " + data.score.text);
        }
        return string.Join(", ", rows);
    }
}
