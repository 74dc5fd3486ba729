using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using ExchangeProbe.Entities;
using ExchangeProbe.Entities.Factories;

#region CalendarWebService Web Service
/// <summary>
/// Retrieving and formatting information about resources to provide for the ASMX webservice.
/// </summary>
[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class CalendarWebService : System.Web.Services.WebService
{
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="CalendarWebService"/> class.
    /// </summary>
    public CalendarWebService() 
    {
    }
    #endregion Constructor

    #region Web Methods
    /// <summary>
    /// Determine all resources for now.
    /// </summary>
    /// <returns>All resources.</returns>
    [WebMethod]
    public ResourceInfo[] GetResourcesInfo()
    {
        // DateTime.Now is the server's local time, not the caller's, so clients in another time
        // zone should call GetResourcesInfoForDate instead.
        return this.GetResourcesInfoForDate(DateTime.Now);
    }

    /// <summary>
    /// Determine all resources within the specified <see cref="System.DateTime"/>.
    /// </summary>
    /// <param name="currentDate"><see cref="System.DateTime"/> to get resource of.</param>
    /// <returns>All resources within the given <see cref="System.DateTime"/>.</returns>
    [WebMethod]
    public ResourceInfo[] GetResourcesInfoForDate(DateTime currentDate)
    {
        // Both factories are rebuilt from settings on every call, so a changed setting takes
        // effect on the next request.
        CalendarEntryFactory calendarEntryFactory = new CalendarEntryFactory(ExchangeProbe.Settings<string>.GetValue("WebDAV_URL"),
                                                                             ExchangeProbe.Settings<string>.GetValue("WebDAV_Path"));

        ResourceFactory resourceFactory = new ResourceFactory(ExchangeProbe.Settings<string>.GetValue("LDAP_URI"),
                                                              ExchangeProbe.Settings<string>.GetValue("LDAP_Path"));
        // The search filter is set before GetStatus runs so that it applies to that query.
        resourceFactory.SearchCriteria = ExchangeProbe.Settings<string>.GetValue("LDAP_Filter");

        return this.GetInfos(resourceFactory.GetStatus(calendarEntryFactory, currentDate));
    }
    #endregion Web Methods

    #region Private Methods
    /// <summary>
    /// Convert a list of resources in a special formated array of resources with informantion
    /// about their meeting events for web.
    /// </summary>
    /// <param name="resources"><see cref="System.Collections.Generic.List{Resource}"/> containing the resources.</param>
    /// <returns><see cref="ResourceInfo"/>-Array containing informations about resources.</returns>
    private ResourceInfo[] GetInfos(List<Resource> resources)
    {
        List<ResourceInfo> infos = new List<ResourceInfo>();
        ResourceInfo resourceInfo;
        CalendarEntry calEntry;

        // One ResourceInfo is produced per resource, in the order GetStatus returns them, so an
        // empty list gives an empty array rather than null.
        foreach (Resource resource in resources)
        {
            // A fresh instance each pass keeps event fields from one resource out of the next;
            // without a booking, HasEvent and the Event fields stay at their defaults.
            resourceInfo = new ResourceInfo();
            resourceInfo.Name = resource.Name;
            resourceInfo.DisplayName = resource.DisplayName;

            // Only the first entry in CalendarEntries is reported; any later bookings for the same
            // resource are dropped from the result. Which booking that is depends on the order
            // GetStatus returns them in.
            if (resource.CalendarEntries.Count != 0)
            {
                calEntry = resource.CalendarEntries[0];
                
                resourceInfo.HasEvent = true;
                resourceInfo.EventSubject = calEntry.Subject;
                resourceInfo.EventDesription = calEntry.Description;
                resourceInfo.EventStart = calEntry.Interval.Beginning;
                resourceInfo.EventEnd = calEntry.Interval.End;
                resourceInfo.EventOrganizer = calEntry.Organizer;
            }

            infos.Add(resourceInfo);
        }
        return infos.ToArray();
    }
    #endregion Private Methods
}
#endregion CalendarWebService Web Service
