/*
 * Describes one language by name, two-letter ISO code, native name and image.
 */
namespace MiriRo.Models
{
    public class LanguageModel
    {
        public string Name { get; set; }

        public string TwoLetterISOLanguageName { get; set; }

        public string NativeName { get; set; }

        public string Image { get; set; }
    }
}
