/*
 * Plain data holders: a directory resource owns its calendar entries, each spanning an Interval,
 * and ResourceInfo is a flat record of a resource's names beside one event's fields.
 */
using System;
using System.Collections.Generic;

namespace ExchangeProbe.Entities
{
    public class Resource
    {
        public string Name;
        public string DisplayName;
        public List<CalendarEntry> CalendarEntries;
    }

    public class CalendarEntry
    {
        public string Subject;
        public string Description;
        public string Organizer;
        public Interval Interval;
    }

    public class Interval
    {
        public DateTime Beginning;
        /// <summary>
        /// End is exclusive, because GetCalendarEntries keeps an entry only when Beginning &lt;=
        /// date &lt; End.
        /// </summary>
        public DateTime End;
    }

    public class ResourceInfo
    {
        public string Name;
        public string DisplayName;
        public bool HasEvent;
        public string EventSubject;
        public string EventDesription;
        public DateTime EventStart;
        public DateTime EventEnd;
        public string EventOrganizer;
    }
}
