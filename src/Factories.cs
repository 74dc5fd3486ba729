/*
 * Builds resources from an LDAP search and fills each one with the calendar entries that cover a
 * given moment, fetched over WebDAV with a PROPFIND request. ResourceFactory drives the flow: for
 * every directory hit it reads cn and displayName, then passes cn to
 * CalendarEntryFactory.GetCalendarEntries, so one HTTP request is made per resource.
 * SearchCriteria is the searcher's LDAP filter, so it should be set before GetStatus is called.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Net;
using System.Xml;

namespace ExchangeProbe.Entities.Factories
{
    /// <summary>
    /// Creating the resources of the LDAP directory.
    /// </summary>
    public class ResourceFactory
    {
        private string path;
        public string SearchCriteria;

        public ResourceFactory(string uri, string path)
        {
            this.path = uri + path;
        }

        /// <summary>
        /// Determine all resources with their calendar entries at the given date.
        /// </summary>
        public List<Resource> GetStatus(CalendarEntryFactory calendarEntryFactory, DateTime currentDate)
        {
            List<Resource> resources = new List<Resource>();
            foreach (SearchResult result in new DirectorySearcher(new DirectoryEntry(this.path), this.SearchCriteria).FindAll())
            {
                Resource resource = new Resource();
                // Only the first value of each multi-valued directory property is used.
                resource.Name = (string)result.Properties["cn"][0];
                resource.DisplayName = (string)result.Properties["displayName"][0];
                resource.CalendarEntries = calendarEntryFactory.GetCalendarEntries(resource.Name, currentDate);
                resources.Add(resource);
            }
            return resources;
        }
    }

    /// <summary>
    /// Creating the calendar entries of the Exchange server over WebDAV.
    /// </summary>
    public class CalendarEntryFactory
    {
        private string url;
        private string path;

        public CalendarEntryFactory(string url, string path)
        {
            this.url = url;
            this.path = path;
        }

        /// <summary>
        /// Determine the calendar entries of the named resource that hold the given date.
        /// </summary>
        public List<CalendarEntry> GetCalendarEntries(string name, DateTime date)
        {
            List<CalendarEntry> entries = new List<CalendarEntry>();
            WebClient client = new WebClient();
            XmlDocument answer = new XmlDocument();

            // Depth 1 asks PROPFIND for the direct children of the target folder, whose property
            // blocks carry dtstart.
            client.Headers.Add("Depth", "1");
            // The request URL is url, then the resource name, then path, and the empty body asks
            // the server for all properties.
            answer.LoadXml(client.UploadString(this.url + name + this.path, "PROPFIND", ""));
            foreach (XmlElement start in answer.GetElementsByTagName("dtstart", "urn:schemas:calendar:"))
            {
                CalendarEntry entry = new CalendarEntry();
                // Sibling properties are read from the dtstart element's parent, which is the
                // property block of the same item.
                entry.Subject = start.ParentNode["subject", "urn:schemas:httpmail:"].InnerText;
                entry.Description = start.ParentNode["textdescription", "urn:schemas:httpmail:"].InnerText;
                entry.Organizer = start.ParentNode["organizer", "urn:schemas:calendar:"].InnerText;
                entry.Interval = new Interval();
                entry.Interval.Beginning = DateTime.Parse(start.InnerText);
                entry.Interval.End = DateTime.Parse(start.ParentNode["dtend", "urn:schemas:calendar:"].InnerText);
                // The test is half-open: an entry from 9:00 to 10:00 matches at 9:00 and at 9:59,
                // but not at 10:00.
                if (entry.Interval.Beginning <= date && date < entry.Interval.End)
                {
                    entries.Add(entry);
                }
            }
            return entries;
        }
    }
}
