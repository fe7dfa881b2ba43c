// Stand-in for the views the Events list template (106) gives a new list in Microsoft.SharePoint: besides the list's
// first view, the calendar view "Календарь" at calendar.aspx (title of a Russian site, 1049).
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace SharePointStandIn
{
    internal partial class ViewDefinitionData
    {
        internal static IEnumerable<ViewDefinitionData> TemplateViews(int baseTemplate) => baseTemplate == (int)SPListTemplateType.Events
            ? new[] { new ViewDefinitionData { Id = Guid.NewGuid(), Title = "Календарь", PageName = "calendar", ViewFields = { "EventDate", "EndDate", "Title", "Location" }, Type = (int)SPViewCollection.SPViewType.Calendar, TabularView = false } }
            : new ViewDefinitionData[0];
    }
}
