// Stand-in for Sentry.Maui (not served here): UseSentry keeps the options the app sets and hands
// them to the real Sentry package. The reporting service is an outside server, so no DSN is ever
// reached from here: the SDK is started without one and sends nothing.
namespace Sentry.Maui;

public class SentryMauiOptions : SentryOptions
{
    public bool AttachScreenshot { get; set; }
}

public static class SentryMauiAppBuilderExtensions
{
    public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryMauiOptions> configure)
    {
        var options = new SentryMauiOptions();
        configure(options);
        builder.Services.AddSingleton(options);
        SentrySdk.Init(o => o.Dsn = "");
        return builder;
    }
}
