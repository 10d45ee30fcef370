/*
 * A XAML markup extension that turns the resource key given as Text, its content property, into a
 * one-way binding. The binding reads the indexer of LocalizationResourceManager.Instance with that
 * key and uses an optional StringFormat. TranslateText separately looks a key up directly in the
 * generated resource class. It returns the key itself when the lookup finds nothing or fails.
 */
namespace MiriRo.Helpers;

// You exclude the 'Extension' suffix when using in Xaml markup
[ContentProperty(nameof(Text))]
public class TranslateExtension : IMarkupExtension<BindingBase>
{
    public string Text { get; set; }

    public string StringFormat { get; set; }

    /// <summary>
    /// The non-generic interface member forwards to the typed one, so XAML gets the same binding
    /// either way.
    /// </summary>
    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
    {
        return ProvideValue(serviceProvider);
    }

    public BindingBase ProvideValue(IServiceProvider serviceProvider)
    {
        // For example, Text "Save" gives the path "[Save]", which reads the source's indexer with
        // the key "Save".
        return new Binding
        {
            Mode = BindingMode.OneWay,
            Path = "[" + Text + "]",
            Source = LocalizationResourceManager.Instance,
            StringFormat = StringFormat
        };
    }

    public string TranslateText(string text)
    {
        try
        {
            // Null or empty keys are returned as they are, without a lookup.
            if (string.IsNullOrEmpty(text))
                return text;

            // Uses the resource class's Culture; when that is null, ResourceManager uses the
            // current UI culture. A missing key returns null.
            string returno = Resources.LanguageResource.LanguageResource.ResourceManager.GetString(text, Resources.LanguageResource.LanguageResource.Culture)!;

            if (!string.IsNullOrEmpty(returno))
            {
                return returno;
            }

            // An unknown key is shown as the key text itself.
            return text;
        }
        catch (Exception ex)
        {
            // The failure is written to the console and the key text is still returned, so the UI
            // never gets an exception from here.
            Console.WriteLine("ERRO TRADUTOR DE TEXTOS:\nPALAVRA: " + text + "\nNão foi encontrada...\n" + ex.Message);
            return text;
        }
    }
}
