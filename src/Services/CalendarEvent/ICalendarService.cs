/*
 * Declares async calls that list Plugin.Calendars Calendar objects and add an EventDto to a given
 * Calendar.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;
using Plugin.Calendars.Abstractions;

namespace AldaVan.Onstage.Core.Services.CalendarEvent
{
    public interface ICalendarService
    {
        Task<IEnumerable<Calendar>> GetCalendarsAsync();

        Task AddEventToCalendarAsync(EventDto eventDto, Calendar calendar);
    }
}
