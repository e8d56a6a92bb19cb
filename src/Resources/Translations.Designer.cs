//------------------------------------------------------------------------------
// Strongly typed access to Translations.resx, in the form the resource designer generates.
//------------------------------------------------------------------------------
using System.Globalization;
using System.Resources;

namespace AldaVan.Onstage.Resources
{
    public class Translations
    {
        static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager => _resourceManager ??=
            new ResourceManager("AldaVan.Onstage.Core.Resources.Translations", typeof(Translations).Assembly);

        public static CultureInfo Culture { get; set; }

        static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string Info => Get(nameof(Info));
        public static string Ok => Get(nameof(Ok));
        public static string Error => Get(nameof(Error));
        public static string Confirm => Get(nameof(Confirm));
        public static string Cancel => Get(nameof(Cancel));
        public static string CannotOpenLink => Get(nameof(CannotOpenLink));
        public static string AddedToFavorites => Get(nameof(AddedToFavorites));
        public static string RemovedFromFavorites => Get(nameof(RemovedFromFavorites));
        public static string MissingLocationPermissions => Get(nameof(MissingLocationPermissions));
        public static string LocationNotSupportedInDevice => Get(nameof(LocationNotSupportedInDevice));
        public static string EnableLocationPermissions => Get(nameof(EnableLocationPermissions));
        public static string GoToAppSettings => Get(nameof(GoToAppSettings));
        public static string Abort => Get(nameof(Abort));
        public static string UnableToDownloadNoInternet => Get(nameof(UnableToDownloadNoInternet));
        public static string UnknownError => Get(nameof(UnknownError));
        public static string NoContent => Get(nameof(NoContent));
        public static string NoCalendarsAvailable => Get(nameof(NoCalendarsAvailable));
        public static string AddToCalendar => Get(nameof(AddToCalendar));
        public static string EventAddedToCalendar => Get(nameof(EventAddedToCalendar));
        public static string MissingCalendarPermissions => Get(nameof(MissingCalendarPermissions));
        public static string BuyTicket => Get(nameof(BuyTicket));
        public static string GoToOrganizerSiteToBuyTicket => Get(nameof(GoToOrganizerSiteToBuyTicket));
        public static string AboutOnstage => Get(nameof(AboutOnstage));
        public static string FAQ => Get(nameof(FAQ));
        public static string TermsOfService => Get(nameof(TermsOfService));
        public static string ThirdPartyLicenses => Get(nameof(ThirdPartyLicenses));
        public static string Discover => Get(nameof(Discover));
        public static string Favorite => Get(nameof(Favorite));
        public static string Settings => Get(nameof(Settings));
        public static string MyEvents => Get(nameof(MyEvents));
        public static string FeaturedConcerts => Get(nameof(FeaturedConcerts));
        public static string SearchPlaceholder => Get(nameof(SearchPlaceholder));
        public static string OnstageStreamLong => Get(nameof(OnstageStreamLong));
        public static string OnstageStreamShort => Get(nameof(OnstageStreamShort));
        public static string Version => Get(nameof(Version));
        public static string Artists => Get(nameof(Artists));
        public static string Composers => Get(nameof(Composers));
        public static string EventPlan => Get(nameof(EventPlan));
        public static string Notes => Get(nameof(Notes));
        public static string Sponsors => Get(nameof(Sponsors));
        public static string Organizers => Get(nameof(Organizers));
        public static string Questionnaire => Get(nameof(Questionnaire));
    }
}
