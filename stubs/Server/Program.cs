// Stand-in for the game's web server, which is not to be had: a small in-memory server that answers the four
// addresses that the scripts call, by path, whichever host name they use, with the forms and replies that
// the scripts send and read. It is reached as a proxy (https_proxy): each connection opens with a CONNECT
// request and then carries TLS, with a certificate for the scripts' host names that is written to
// game-server.pem, for the game to trust (SSL_CERT_FILE).
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public class GameServer
{
    class Player
    {
        public string id, name, email, gender, mobile, city, cityToPlay, score;
        public double best;
    }

    static readonly X509Certificate2 certificate = Certificate();

    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureEndpointDefaults(listen =>
        {
            listen.Use(next => async connection =>
            {
                if (await Connect(connection))
                    await next(connection);
            });
            listen.UseHttps(certificate);
        }));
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

    /// <summary>
    /// Reads the CONNECT request that opens a tunnel and answers that it is open.
    /// </summary>
    static async System.Threading.Tasks.Task<bool> Connect(ConnectionContext connection)
    {
        var input = connection.Transport.Input;
        while (true)
        {
            var result = await input.ReadAsync();
            var end = Encoding.ASCII.GetString(result.Buffer.ToArray()).IndexOf("\r\n\r\n");
            if (end >= 0)
            {
                input.AdvanceTo(result.Buffer.GetPosition(end + 4));
                break;
            }
            if (result.IsCompleted)
                return false;
            input.AdvanceTo(result.Buffer.Start, result.Buffer.End);
        }
        await connection.Transport.Output.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
        return true;
    }

    static X509Certificate2 Certificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=game server", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("www.race-event.example");
        names.AddDnsName("www.racegame.example");
        request.CertificateExtensions.Add(names.Build());
        using var made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        File.WriteAllText("game-server.pem", made.ExportCertificatePem());
        return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
    }
}
