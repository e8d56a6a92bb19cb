/*
 * Preference key names, each string matching its constant's identifier exactly.
 */
namespace AldaVan.Onstage.Core
{
    public static class PreferenceKeys
    {
        public const string UserLocale = "UserLocale";
        public const string ShowOnboarding = "ShowOnboarding";
    }
}
