/*
 * Singleton that switches the UI language for the whole app and notifies bindings. SetCulture sets
 * the thread UI culture, the resource culture and the current culture, stores the two-letter code
 * in Preferences, and then raises PropertyChanged with a null name so every binding through the
 * indexer reads its string again. The indexer looks strings up in the LanguageResource resources
 * using their current Culture.
 */
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace MiriRo.Helpers;

public class LocalizationResourceManager : INotifyPropertyChanged
{
    private const string LanguageKey = "LanguageKey";

    public static LocalizationResourceManager Instance { get; } = new LocalizationResourceManager();

    private LocalizationResourceManager()
    {
        // Reduces the starting culture to its neutral language, so pt-BR becomes pt, until another
        // SetCulture call applies a specific culture.
        SetCulture(new CultureInfo(CurrentCulture.TwoLetterISOLanguageName));
    }

    public string this[string text]
    {
        get
        {
            var value = Resources.LanguageResource.LanguageResource.ResourceManager.GetString(text, Resources.LanguageResource.LanguageResource.Culture);
            // nameof(text) is the literal "text", so the event names "text" rather than the key
            // that was looked up.
            OnPropertyChanged(nameof(text));

            return value;
        }
    }

    public void SetCulture(CultureInfo language)
    {
        Thread.CurrentThread.CurrentUICulture = language;
        Resources.LanguageResource.LanguageResource.Culture = language;
        CultureInfo.CurrentCulture = language;

        // Stores only the two-letter code, so pt-BR is saved as "pt".
        Preferences.Set(LanguageKey, language?.TwoLetterISOLanguageName);

        Invalidate();

    }

    public string? GetValue(string text, string ResourceId)
    {
        var type = typeof(TranslateExtension);
        // Builds a new ResourceManager on every call, using the assembly that contains
        // TranslateExtension. A missing key gives null.
        var ri = new ResourceManager(ResourceId, type.GetTypeInfo().Assembly);

        var result = ri.GetString(text, CultureInfo.CurrentCulture);

        return result;
    }

    /// <summary>
    /// Falls back to the thread UI culture while the resource culture is unset.
    /// </summary>
    public CultureInfo CurrentCulture => Resources.LanguageResource.LanguageResource.Culture ?? Thread.CurrentThread.CurrentUICulture;

    public event PropertyChangedEventHandler? PropertyChanged;

    public void Invalidate()
    {
        // A null property name tells bindings that every property changed, which includes the
        // indexer values.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
    }

    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
