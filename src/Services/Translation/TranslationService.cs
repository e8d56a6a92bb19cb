/*
 * Reports the current culture and decides whether an event's language code matches the user's
 * language.
 */
using System;
using System.Globalization;
using System.Linq;

namespace AldaVan.Onstage.Core.Services.Translation
{
    public class TranslationService : ITranslationService
    {
        public CultureInfo GetCulture() => CultureInfo.CurrentCulture;

        public bool IsLocalLanguage(string localLanguageCode)
        {
            if (string.IsNullOrWhiteSpace(localLanguageCode)) return false;

            try
            {
                // This matches on the full culture name or on the text before the first hyphen, so
                // a de-DE user matches "de-AT". Blank or unrecognized codes give false.
                return CultureInfo.GetCultureInfo(localLanguageCode).Name == CultureInfo.CurrentCulture.Name
                    ||
                    localLanguageCode.Split('-').First() == CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            }
            catch (CultureNotFoundException)
            {
                return false;
            }
        }
    }
}
