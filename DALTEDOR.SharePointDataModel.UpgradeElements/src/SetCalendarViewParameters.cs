/*
 * Sets calendar view parameters on a named view of a list, as a ViewUpgradeElement step that uses
 * the base's listViewService. Rollback does nothing.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Entity;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetCalendarViewParameters : ViewUpgradeElement
    {
        public CalendarViewParameters ViewParameters { get; set; }
        public string ViewDisplayName { get; set; }

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            listViewService.SetCalendarViewParameters(web, list, ViewDisplayName, ViewParameters);
        }

        /// <summary>
        /// Nothing is undone, so the view keeps the parameters Apply set.
        /// </summary>
        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
        }
    }
}
