// Stand-in for LocalizationResourceManager.Maui (not served here): the builder call MauiProgram
// makes. It keeps the settings; the app's own MiriRo.Helpers.LocalizationResourceManager does the
// culture work.
using System.Resources;

namespace LocalizationResourceManager.Maui;

public class LocalizationSettings
{
    public bool RestoreCulture { get; private set; }
    public List<ResourceManager> Resources { get; } = new();

    public void RestoreLatestCulture(bool restore) => RestoreCulture = restore;

    public void AddResource(ResourceManager resource) => Resources.Add(resource);
}

public static class MauiAppBuilderExtensions
{
    public static MauiAppBuilder UseLocalizationResourceManager(this MauiAppBuilder builder, Action<LocalizationSettings> configure)
    {
        var settings = new LocalizationSettings();
        configure(settings);
        builder.Services.AddSingleton(settings);
        return builder;
    }
}
