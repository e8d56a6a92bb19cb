/*
 * Parameter objects that Refit flattens into query strings for the event service; each AliasAs
 * name is the key sent on the URL.
 */
using Refit;
using Xamarin.Forms.Internals;

namespace AldaVan.Onstage.Core.Services.EventData
{
    public class DiscoverNearbyQueryParams
    {
        [AliasAs("latitude")]
        public float Latitude { get; set; }

        [AliasAs("longitude")]
        public float Longitude { get; set; }

        /// <summary>
        /// Sent as the "skip" query value together with the coordinates.
        /// </summary>
        [AliasAs("skip")]
        public int Skip { get; set; }
    }

    public class EventsFromPlaceQueryParams
    {
        /// <summary>
        /// The Place property goes out under the key "location".
        /// </summary>
        [AliasAs("location")]
        public string Place { get; set; }
    }

    public class SearchQueryParams
    {
        [AliasAs("searchText")]
        public string SearchText { get; set; }
    }

    public class SuggestionQueryParams
    {
        [AliasAs("term")]
        public string Term { get; set; }
    }
}
