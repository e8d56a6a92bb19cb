/*
 * Reads the device calendars and adds events to them through the Plugin.Calendars cross-platform
 * API. An event DTO is validated, turned into a plugin calendar event that starts at the DTO's
 * date, lasts two hours and carries one 15-minute reminder, and then added to the chosen calendar.
 * Every failure is passed to AsyncErrorHandler and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Exceptions;
using AldaVan.Onstage.Core.Helpers;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;

namespace AldaVan.Onstage.Core.Services.CalendarEvent
{
    public class CalendarService : ICalendarService
    {
        /// <summary>
        /// Resolved from CrossCalendars.Current on each access.
        /// </summary>
        protected static ICalendars Instance => CrossCalendars.Current;

        public async Task<IEnumerable<Calendar>> GetCalendarsAsync()
        {
            try
            {
                var calendars = await Instance.GetCalendarsAsync();

                // A null result from the plugin becomes an empty sequence.
                return calendars ?? Enumerable.Empty<Calendar>();
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }

        public async Task AddEventToCalendarAsync(EventDto eventDto, Calendar calendar)
        {
            try
            {
                if (eventDto is null)
                    throw new AppException(ExceptionCode.EVENT_INVALID);

                // A null calendar passes this check, because null is not false; only a calendar
                // that reports it cannot edit events is rejected.
                if (calendar?.CanEditEvents is false)
                    throw new AppException(ExceptionCode.UNABLE_TO_EDIT_CALENDAR_EVENTS);

                var calendarEvent = CreateCalendarEvent(eventDto);

                await Instance.AddOrUpdateEventAsync(calendar, calendarEvent);
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }

        private static Plugin.Calendars.Abstractions.CalendarEvent CreateCalendarEvent(EventDto eventDto)
        {
            // Copies the date down to whole seconds and marks it Local, so 20:30:15.500 becomes
            // 20:30:15 local time.
            var date = new DateTime(
                eventDto.EventDate.Year,
                eventDto.EventDate.Month,
                eventDto.EventDate.Day,
                eventDto.EventDate.Hour,
                eventDto.EventDate.Minute,
                eventDto.EventDate.Second,
                DateTimeKind.Local
            );

            var calendarEventReminders = new List<CalendarEventReminder>
            {
                new CalendarEventReminder
                {
                    TimeBefore = TimeSpan.FromMinutes(15)
                }
            };

            // The end is fixed at two hours after the start, so a 20:00 start ends at 22:00.
            var calendarEvent = new Plugin.Calendars.Abstractions.CalendarEvent
            {
                Name = eventDto.Title,
                Start = date,
                End = date.AddHours(2),
                Reminders = calendarEventReminders
            };

            return calendarEvent;
        }
    }
}
