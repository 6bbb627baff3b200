// Replacement for the game's translation server (TranslationManager.URL_API), which can't be had:
// it serves the newest release's version, the release files and the images they name, from data/.
// It answers whatever the Host header says, since the game reaches it through http_proxy under its
// own host name.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class TranslationServer
{
    public const int DefaultPort = 5080;

    static readonly string DataPath = Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>The release files by version, newest first.</summary>
    static string[] Releases()
    {
        return Directory.GetFiles(Path.Combine(DataPath, "releases"), "*.json")
            .Select(Path.GetFileNameWithoutExtension)
            .OrderByDescending(v => float.Parse(v, CultureInfo.InvariantCulture))
            .ToArray();
    }

    /// <summary>The app, listening on this machine's loopback at the given port.</summary>
    public static WebApplication Create(int port)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        WebApplication app = builder.Build();

        app.MapGet("/version", () => Results.Text(Releases().First()));
        app.MapGet("/releases/{version}", (string version) =>
            Releases().Contains(version)
                ? Results.File(Path.Combine(DataPath, "releases", version + ".json"), "application/json")
                : Results.NotFound());
        app.MapGet("/images/{file}", (string file) =>
        {
            string path = Path.Combine(DataPath, "images", Path.GetFileName(file));
            return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
        });
        return app;
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : DefaultPort;
        Console.WriteLine("Translation server on port " + port);
        Create(port).Run();
    }
}
