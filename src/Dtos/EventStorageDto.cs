namespace AldaVan.Onstage.Core.Dtos
{
    /// <summary>
    /// A saved favourite, stored and posted to the server by its two ids.
    /// </summary>
    public class EventStorageDto
    {
        public EventStorageDto(string clientId, string eventId)
        {
            ClientId = clientId;
            EventId = eventId;
        }

        public string ClientId { get; set; }
        public string EventId { get; set; }
    }
}
