// Stand-in for the game's server (a plain one): it keeps users in memory and answers the client's
// requests in the simplest way the client's reading implies. It listens on 127.0.0.1 only.
using System.Net;

namespace GameServer;

/// <summary>Starts the stand-in, in its own process (Program.Main) or inside the tests.</summary>
public static class GameServerHost
{
    /// <summary>Every user, by uid (the sign-in userId). Shared by all servers in this process.</summary>
    public static UserStore Users { get; } = new();

    /// <summary>Gambles, stage prizes and free gifts draw from this; a test may seed it.</summary>
    public static Random Random = new();

    /// <summary>The server's clock (UTC); a test may move it (heart refill, self unlock waits).</summary>
    public static Func<DateTime> UtcNow = () => DateTime.UtcNow;

    /// <summary>Builds, maps and starts the app on http://127.0.0.1:{port}, and returns it running.</summary>
    public static WebApplication Start(int port)
    {
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
        {
            ApplicationName = typeof(GameServerHost).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        Routes.Map(app);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 5080;
        var app = GameServerHost.Start(port);
        Console.WriteLine($"Game server stand-in on http://127.0.0.1:{port} (Ctrl+C stops it)");
        app.WaitForShutdown();
    }
}
