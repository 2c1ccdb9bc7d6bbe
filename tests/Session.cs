using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Facebook;
using UnityEngine;

/// <summary>
/// Starts the game as the console start does, signed out and with no prefs, and runs typed commands.
/// </summary>
static class Session
{
    public static void Start(string server = "http://127.0.0.1:1")
    {
        PlayerPrefs.DeleteAll();
        FB.Logout();
        GameManager.isGameRunning = false;
        HttpClient.DefaultProxy = new WebProxy(server);
        Program.Start();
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
}
