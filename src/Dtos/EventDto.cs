/*
 * Event data for the details page. EventDto adds to the list fields of DiscoverEventDto a
 * description, place, city and country, each with an English twin, plus settings and lists of
 * artists, composers, programme works, sponsors and organizers. Settings and the five DTO lists
 * start out empty, while StreamUrls and EventPlanDto.Composers stay null until they are set.
 */
using System.Collections.Generic;

namespace AldaVan.Onstage.Core.Dtos
{
    /// <summary>
    /// An event with everything its details page shows.
    /// </summary>
    public class EventDto : DiscoverEventDto
    {
        public string Description { get; set; }
        public string DescriptionEN { get; set; }
        public string Place { get; set; }
        public string PlaceEN { get; set; }
        public string City { get; set; }
        public string CityEN { get; set; }
        public string Country { get; set; }
        public string CountryEN { get; set; }
        /// <summary>
        /// Because this starts as an empty EventSettings, a newly built event answers any settings
        /// key with null and gives no null reference.
        /// </summary>
        public EventSettings Settings { get; set; } = new EventSettings();
        /// <summary>
        /// This has no default, unlike the lists below, so code reading it must handle null.
        /// </summary>
        public IEnumerable<string> StreamUrls { get; set; }
        public IEnumerable<ArtistDto> Artists { get; set; } = new List<ArtistDto>();
        public IEnumerable<ComposerDto> Composers { get; set; } = new List<ComposerDto>();
        public IEnumerable<EventPlanDto> EventPlan { get; set; } = new List<EventPlanDto>();
        public IEnumerable<SponsorDto> Sponsors { get; set; } = new List<SponsorDto>();
        public IEnumerable<OrganizerDto> Organizers { get; set; } = new List<OrganizerDto>();
    }

    /// <summary>
    /// Event settings by EventSettingsKey name; a key the server leaves out reads as null.
    /// </summary>
    public class EventSettings : Dictionary<string, string>
    {
        /// <summary>
        /// The 'new' keyword hides Dictionary's indexer, so the null default applies only through
        /// an EventSettings reference. Through Dictionary&lt;string,string&gt; or IDictionary, a
        /// missing key still throws KeyNotFoundException.
        /// </summary>
        public new string this[string key]
        {
            // For example, settings["X"] gives null when there is no "X" entry. A null key still
            // throws ArgumentNullException from TryGetValue.
            get => TryGetValue(key, out var value) ? value : null;
            // Adds the key or replaces its existing value.
            set => base[key] = value;
        }
    }

    public class ArtistDto
    {
        public string Title { get; set; }
        public string TitleEN { get; set; }
        public string Role { get; set; }
        public string RoleEN { get; set; }
        public string Description { get; set; }
        public string DescriptionEN { get; set; }
        public string Image { get; set; }
    }

    public class ComposerDto
    {
        public string Title { get; set; }
        public string TitleEN { get; set; }
        public string Description { get; set; }
        public string DescriptionEN { get; set; }
        public string Image { get; set; }
    }

    /// <summary>
    /// One work of the programme; Notes is the address of its PDF notes.
    /// </summary>
    public class EventPlanDto
    {
        public string Title { get; set; }
        public string TitleEN { get; set; }
        public string Description { get; set; }
        public string DescriptionEN { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// These are plain strings, not ComposerDto objects, and stay null unless they are set.
        /// </summary>
        public IEnumerable<string> Composers { get; set; }
        public string Notes { get; set; }
    }

    public class SponsorDto
    {
        public string Title { get; set; }
        public string TitleEN { get; set; }
        public string Image { get; set; }
        public string Url { get; set; }
    }

    public class OrganizerDto
    {
        public string Title { get; set; }
        public string TitleEN { get; set; }
        public string Image { get; set; }
        public string Url { get; set; }
    }
}
