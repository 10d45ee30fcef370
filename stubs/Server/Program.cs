// Stand-in for the app's backend API at {URIServer}/appv2: the start. `dotnet run -- --urls http://127.0.0.1:5080`
// serves it; tests call StubServer.StartAsync() and read the bound address from app.Urls.
using System.Text.Json;

namespace MiriRo.Server;

public static class StubServer
{
    public static void Main(string[] args)
    {
        var app = Build(args);
        app.Start();
        Console.WriteLine($"Backend stand-in listening on {string.Join(", ", app.Urls)}");
        app.WaitForShutdown();
    }

    /// <summary>Builds the server; seedPath defaults to seed.json beside the assembly; no --urls means http://127.0.0.1:5080.</summary>
    public static WebApplication Build(string[] args, string seedPath = null)
    {
        var b = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        if (string.IsNullOrEmpty(b.Configuration["urls"])) b.WebHost.UseUrls("http://127.0.0.1:5080");
        b.Logging.SetMinimumLevel(LogLevel.Warning);
        b.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new PlainDateConverter()));
        var json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new PlainDateConverter() } };
        var store = Store.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"), json);
        b.Services.AddSingleton(store);
        var app = b.Build();
        Api.Map(app, store);
        return app;
    }

    /// <summary>Starts on url (port 0 picks a free port); the store is app.Services.GetRequiredService&lt;Store&gt;().</summary>
    public static async Task<WebApplication> StartAsync(string url = "http://127.0.0.1:0", string seedPath = null)
    {
        var app = Build(["--urls", url], seedPath);
        await app.StartAsync();
        return app;
    }
}
