/*
 * Applies aggregation calendar settings to a named view of a list, as a ViewUpgradeElement step.
 * Apply records the view name in the context before changing the view. Rollback deletes the view
 * with that recorded name.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Entity;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetAggregationCalendarView : ViewUpgradeElement
    {
        private const string ViewNameKey = "ViewName";

        public string ViewDisplayName { get; set; }

        public AggregationCalendars AggregationCalendars { get; set; }

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // Stored before the service call, so Rollback still finds the name if the call fails.
            // Add throws if the key is already in the context.
            context.Add(ViewNameKey, ViewDisplayName);
            SPView view = listViewService.SetCalendarSettingForView(web, list, ViewDisplayName,
                AggregationCalendars);
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // Deletes the whole view named in the context rather than restoring earlier settings.
            listViewService.DeleteView(web, list, (string)context[ViewNameKey]);
        }
    }
}
