using AldaVan.Onstage.Resources;

namespace AldaVan.Onstage.Core.Extensions
{
    /// <summary>
    /// Bindable access to the translated strings: bind to "[Key]" with Instance as the source.
    /// </summary>
    public class Translator
    {
        public static Translator Instance { get; } = new Translator();

        public string this[string key] => Translations.ResourceManager.GetString(key, Translations.Culture);
    }
}
