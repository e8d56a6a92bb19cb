using System;

namespace AldaVan.Onstage.Core.Dtos
{
    /// <summary>
    /// An event as the lists show it; the *EN members hold the English texts.
    /// </summary>
    public class DiscoverEventDto
    {
        public string ClientId { get; set; }
        public string EventId { get; set; }
        public string Title { get; set; }
        public string TitleEN { get; set; }
        public string Location { get; set; }
        public string LocationEN { get; set; }
        public string Image { get; set; }
        public DateTime EventDate { get; set; }
        public bool IsPremium { get; set; }
        public string LocalLanguageCode { get; set; }
    }
}
