/*
 * Adds a calendar view to a list as a reversible upgrade step, filling in the view hooks that
 * ViewUpgradeElement calls after it has resolved the list. Apply first records the view's display
 * name in the shared context, then creates the view through listViewService, optionally sets a row
 * limit, and finally writes the scope. Rollback reads the stored name back to delete the view, so
 * it needs the same context that Apply filled.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Entity;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCalendarViewToList: ViewUpgradeElement
    {
        private const String ViewNameKey = "ViewName";

        public string ViewInternalName { get; set; }

        public string ViewDisplayName { get; set; }

        public CalendarViewParameters ViewParameters { get; set; }

        public bool IsDefault { get; set; }

        public uint RowLimit { get; set; }

        public SPViewScope ViewScope { get; set; }

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // Add throws if "ViewName" is already a key, so one context can hold the name of only
            // one such element.
            context.Add(AddCalendarViewToList.ViewNameKey, this.ViewDisplayName);

            var calendarView = listViewService.CreateNewCalendarView(web, list, ViewInternalName, ViewParameters, IsDefault, ViewDisplayName);


            // A RowLimit of 0 skips the call and leaves the row limit the service gave the new
            // view.
            if (RowLimit != 0)
                listViewService.SetViewRowLimitAndUpdate(web, list, ViewDisplayName, RowLimit);

            // The flag is raised only around this Update and lowered afterwards; if Update throws,
            // the reset line is not reached.
            web.AllowUnsafeUpdates = true;
            calendarView.Scope = ViewScope;
            calendarView.Update();
            web.AllowUnsafeUpdates = false;
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            listViewService.DeleteView(web, list, (String)context[AddCalendarViewToList.ViewNameKey]);
        }
    }
}
