// Stand-in for Plugin.Calendars: the phone's calendar store, kept in memory. The host adds the device's
// calendars; events added to a calendar are kept in it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string Name { get; set; }
        public bool CanEditEvents { get; set; } = true;
        public List<CalendarEvent> Events { get; } = new List<CalendarEvent>();
    }

    public class CalendarEvent
    {
        public string Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public IList<CalendarEventReminder> Reminders { get; set; }
    }

    public class CalendarEventReminder
    {
        public TimeSpan TimeBefore { get; set; }
    }

    public interface ICalendars
    {
        Task<IList<Calendar>> GetCalendarsAsync();

        Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent);
    }
}

namespace Plugin.Calendars
{
    public class DeviceCalendars : ICalendars
    {
        public List<Calendar> Calendars { get; } = new List<Calendar>();

        public Task<IList<Calendar>> GetCalendarsAsync()
        {
            lock (Calendars) return Task.FromResult<IList<Calendar>>(Calendars.ToList());
        }

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            lock (Calendars)
            {
                var stored = Calendars.FirstOrDefault(c => c == calendar)
                             ?? throw new ArgumentException("Calendar does not exist on the device.");
                // Always appends, so adding the same event again stores it twice, while the plugin
                // updates an event that already has an external ID.
                stored.Events.Add(calendarEvent);
            }
            Console.WriteLine($"[calendar] {calendar.Name}: {calendarEvent.Name} {calendarEvent.Start:g}-{calendarEvent.End:t}, reminders (minutes before): " +
                              string.Join(", ", (calendarEvent.Reminders ?? Enumerable.Empty<CalendarEventReminder>()).Select(r => r.TimeBefore.TotalMinutes)));
            return Task.CompletedTask;
        }
    }

    public static class CrossCalendars
    {
        public static DeviceCalendars Device { get; } = new DeviceCalendars();
        public static ICalendars Current => Device;
    }
}
