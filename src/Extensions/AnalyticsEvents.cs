/*
 * Holds analytics event names as string constants. Each value is produced by nameof, so every
 * constant's string is exactly its own identifier; ENTER_DISCOVER_SCREEN, for example, holds
 * "ENTER_DISCOVER_SCREEN".
 */
namespace AldaVan.Onstage.Core.Extensions
{
    /// <summary>
    /// Static class with only const fields, so it is never instantiated. C# inlines const values
    /// into referencing assemblies at compile time, so changing a value needs those callers
    /// rebuilt.
    /// </summary>
    public static class AnalyticsEvents
    {
        /// <summary>
        /// Because the value comes from nameof, renaming a constant also changes its string, so
        /// values recorded or compared under the old name stop matching.
        /// </summary>
        public const string ENTER_DISCOVER_SCREEN = nameof(ENTER_DISCOVER_SCREEN);

        public const string ENTER_PLACE_EVENTS_SCREEN = nameof(ENTER_PLACE_EVENTS_SCREEN);

        public const string ENTER_FAVORITES_SCREEN = nameof(ENTER_FAVORITES_SCREEN);

        public const string ENTER_EVENT_DETAILS_SCREEN = nameof(ENTER_EVENT_DETAILS_SCREEN);

        public const string ENTER_WORK_DETAILS_SCREEN = nameof(ENTER_WORK_DETAILS_SCREEN);

        public const string ENTER_ARTIST_DETAILS_SCREEN = nameof(ENTER_ARTIST_DETAILS_SCREEN);

        public const string ENTER_COMPOSER_DETAILS_SCREEN = nameof(ENTER_COMPOSER_DETAILS_SCREEN);

        public const string ENTER_NOTES_SCREEN = nameof(ENTER_NOTES_SCREEN);

        public const string ENTER_SETTINGS_SCREEN = nameof(ENTER_SETTINGS_SCREEN);

        public const string ENTER_SETTING_DETAILS_SCREEN = nameof(ENTER_SETTING_DETAILS_SCREEN);

        public const string EVENT_SHARED = nameof(EVENT_SHARED);

        public const string BROWSER_OPENED = nameof(BROWSER_OPENED);

        public const string ADD_EVENT_TO_FAVORITES = nameof(ADD_EVENT_TO_FAVORITES);

        public const string REMOVE_EVENT_FROM_FAVORITES = nameof(REMOVE_EVENT_FROM_FAVORITES);

        public const string BUY_TICKET = nameof(BUY_TICKET);
    }
}
