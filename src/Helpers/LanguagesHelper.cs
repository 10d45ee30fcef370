/*
 * Maps the app's three languages, plus a "Reset" entry, to cultures and applies the choice.
 * SetLanguage and GetCulture push the culture into LocalizationResourceManager. SetLanguage also
 * stores it in Settings.CustomCulture and App.ActualCulture, and GetCulture reads that setting
 * back, using the device culture when it is blank. A culture that is not supported resolves by its
 * two-letter language to a matching entry, or else to en-us.
 */
using System.Globalization;
using MiriRo.Models;

namespace MiriRo.Helpers;

public static class LanguagesHelper
{
    /// <summary>
    /// A new list is built on every call. SetLanguage recognizes the "Reset" entry by its native
    /// name.
    /// </summary>
    public static List<LanguageModel> Languages() => [
        new()
        {
            NativeName = "Português",
            Name = "pt-br",
            TwoLetterISOLanguageName = "pt"
        },
        new()
        {
            NativeName = "English",
            Name = "en-us",
            TwoLetterISOLanguageName = "en"
        },
        new()
        {
            NativeName = "Español",
            Name = "es-es",
            TwoLetterISOLanguageName = "es"
        },
        new()
        {
            NativeName = "Reset",
            Name = "xx-xx",
            TwoLetterISOLanguageName = "xx"
        }
    ];

    public static void SetLanguage(string? newNativeName)
    {
        CultureInfo culture;

        // A null or blank name, or "reset" in any letter case, picks the default culture derived
        // from the device.
        if (string.IsNullOrWhiteSpace(newNativeName) || (newNativeName?.ToLower() == "reset"))
        {
            culture = GetDefaultCulture();
        }
        else
        {
            culture = GetCultureInfoByName(newNativeName);
        }

        LocalizationResourceManager.Instance.SetCulture(culture);

        Settings.CustomCulture = culture.Name;
        App.ActualCulture = culture;
    }

    public static CultureInfo GetCultureInfoByName(string nativeName)
    {
        var languageModel = Languages().Find(l => l.NativeName.Equals(nativeName, StringComparison.OrdinalIgnoreCase));
        // Native names not in the list fall back to the device-based default, so "Deutsch"
        // resolves like Reset.
        return languageModel == null ? GetDefaultCulture() : CultureInfo.GetCultureInfo(languageModel.Name);
    }

    public static CultureInfo GetDefaultCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        var languageModel = Languages().Find(l => l.TwoLetterISOLanguageName.Equals(culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase));
        // Example: a device set to fr-FR has no entry and gets en-us, while pt-PT matches "pt" and
        // gets pt-br.
        return languageModel == null ? CultureInfo.GetCultureInfo("en-us") : CultureInfo.GetCultureInfo(languageModel.Name);
    }

    public static CultureInfo GetCulture()
    {
        try
        {
            if (string.IsNullOrWhiteSpace(Settings.CustomCulture))
            {
                // GetAvailableCulture needs an exact name match, so pt-PT first misses and then
                // resolves to pt-br through GetDefaultCulture.
                var currentCulture = GetAvailableCulture(CultureInfo.CurrentCulture);
                LocalizationResourceManager.Instance.SetCulture(currentCulture);
                return currentCulture;
            }
            else
            {
                CultureInfo culture;
                try
                {
                    culture = CultureInfo.GetCultureInfo(Settings.CustomCulture);
                }
                catch
                {
                    // A stored name that cannot be resolved is replaced in Settings by the
                    // default, so the same failure does not happen on the next call.
                    culture = GetDefaultCulture();
                    Settings.CustomCulture = culture.Name;
                }
                LocalizationResourceManager.Instance.SetCulture(culture);

                return culture;
            }
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
            // This pt-BR fallback differs from the en-us fallback in GetDefaultCulture, and it is
            // not applied to the resource manager.
            return CultureInfo.GetCultureInfo("pt-BR");
        }
    }

    private static CultureInfo GetAvailableCulture(CultureInfo culture)
    {
        var languageModel = Languages().Find(l => l.Name.Equals(culture.Name, StringComparison.OrdinalIgnoreCase));
        return languageModel == null ? GetDefaultCulture() : CultureInfo.GetCultureInfo(languageModel.Name);
    }
}
