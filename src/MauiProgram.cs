using LocalizationResourceManager.Maui;
using Microsoft.Extensions.Logging;
using Sentry.Maui;
using MiriRo.Resources.LanguageResource;
using CommunityToolkit.Maui;

namespace MiriRo;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        string sentryKey;
#if RELEASE
       sentryKey = "https://examplePublicKey@o0.ingest.sentry.io/0";
#else
        sentryKey = "https://examplePublicKey@o0.ingest.sentry.io/0";
#endif
        var builder = MauiApp.CreateBuilder(useDefaults: false);
        builder.UseSentry(options =>
        {
            options.Dsn = sentryKey;
            options.AutoSessionTracking = true;
            options.IsGlobalModeEnabled = true;
            options.AttachScreenshot = true;
            options.TracesSampleRate = 0.2;
        });
        
        builder
            .UseLocalizationResourceManager(settings =>
            {
                settings.RestoreLatestCulture(true);
                settings.AddResource(LanguageResource.ResourceManager);
            })
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseMauiCommunityToolkitCore()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("Inter-VariableFont.ttf", "Inter");
                fonts.AddFont("FontAwesome5Pro-Light-300.otf", "FA");
            });

        // Shell builds each page through dependency injection, so every page and view model is
        // registered; transient, since view models such as HomeViewModel own a timer.
        foreach (var type in typeof(MauiProgram).Assembly.GetTypes().Where(t => !t.IsAbstract
            && (t.IsSubclassOf(typeof(Page)) || t.IsSubclassOf(typeof(ViewModels.BaseViewModel)))))
        {
            builder.Services.AddTransient(type);
        }

        return builder.Build();
    }
}
