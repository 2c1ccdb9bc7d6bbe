// Stand-in for the game's web server, which is not to be had: a small in-memory server that answers the four
// addresses that the scripts call, by path, whichever host name they use, with the forms and replies that
// the scripts send and read.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public class GameServer
{
    class Player
    {
        public string id, name, email, gender, mobile, city, cityToPlay, score;
        public double best;
    }

    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        var players = new List<Player>();

        app.MapPost("/signup.php", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            lock (players)
            {
                if (players.Any(p => p.email == form["email_id"]))
                    return Results.Json(new { status = "False", message = "This email id is already registered." });
                var player = new Player { id = (players.Count + 1).ToString(), name = form["name"], email = form["email_id"], gender = form["gender"], mobile = form["mobile_no"], city = form["city"], cityToPlay = form["citytoplay"] };
                players.Add(player);
                return Results.Json(new { status = "True", message = "Registered.", user_id = player.id });
            }
        });

        app.MapPost("/login.php", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            lock (players)
            {
                var player = players.FirstOrDefault(p => p.email == form["email_id"]);
                if (player == null)
                    return Results.Json(new { status = "False", message = "This email id is not registered." });
                return Results.Json(new { status = "True", user_id = player.id, name = player.name, gender = player.gender, city = player.city, citytoplay = player.cityToPlay, mobile = player.mobile });
            }
        });

        app.MapPost("/revfest-score.php", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            lock (players)
            {
                var player = players.FirstOrDefault(p => p.id == form["user_id"]);
                if (player == null || !double.TryParse(form["score"], NumberStyles.Float, CultureInfo.InvariantCulture, out var time))
                    return Results.Json(new { status = "False", message = "Unknown user id or score." });
                if (player.score == null || time < player.best)
                {
                    player.best = time;
                    player.score = time.ToString("F2", CultureInfo.InvariantCulture);
                }
                return Results.Json(new { status = "True", message = "Score saved." });
            }
        });

        // The list is the reply's first '[' and its last value, as LeaderboardManager.GetGlobalScore reads it.
        app.MapGet("/leaderboard-revfest.php", () =>
        {
            lock (players)
                return Results.Json(new
                {
                    status = "True",
                    message = "Best times, lowest first.",
                    data = players.Where(p => p.score != null).OrderBy(p => p.best).Select(p => new { user_id = p.id, user_name = p.name, score = p.score }).ToList()
                });
        });
        return app;
    }
}
