/*
 * Declares a CultureInfo lookup and a bool check against a language code string.
 */
using System.Globalization;

namespace AldaVan.Onstage.Core.Services.Translation
{
    public interface ITranslationService
    {
        CultureInfo GetCulture();

        bool IsLocalLanguage(string localLanguageCode);
    }
}
