/*
 * Creates a site column that depends on an existing site lookup column. The new column shows
 * another field of the list that lookup points to. The definition constructor copies five names
 * from a DependLookupColumnDefinition. Apply resolves the lookup list by internal name and passes
 * it with the names to the site column service. Rollback does nothing.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddDependedLookupFieldToSite: IUpgardeElement
    {
        /// <summary>
        /// Both services are created once per instance. The list service keeps its default
        /// IsLibrary setting.
        /// </summary>
        private SiteColumnService siteColumnService = new SiteColumnService();
        private ListService listService = new ListService();
     
        public string LookupListInternalName { get; set; }
        public string SiteLookupFieldInternalName { get; set; }
        public string CreatedDependLookupFieldDisplayName { get; set; }
        public string DependLookupFieldInternalName { get; set; }
        public string CreatedDependLookupFieldInternalName { get; set; }

        public AddDependedLookupFieldToSite()
        {
        }

        /// <summary>
        /// The lookup list and lookup column come from column.LookupColumn, and the shown field
        /// comes from column.DependColumn. The new column's own names come from the definition
        /// itself.
        /// </summary>
        public AddDependedLookupFieldToSite(DependLookupColumnDefinition column)
        {
            LookupListInternalName = column.LookupColumn.LookupList.InternalName;
            SiteLookupFieldInternalName = column.LookupColumn.InternalName;
            CreatedDependLookupFieldDisplayName = column.DisplayName;
            DependLookupFieldInternalName = column.DependColumn.InternalName;
            CreatedDependLookupFieldInternalName = column.InternalName;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // The lookup list must already exist under this internal name before Apply runs.
            SPList lookupList = listService.GetByInternalName(web, LookupListInternalName);

            siteColumnService.CreateDependedLookupField(web, SiteLookupFieldInternalName, CreatedDependLookupFieldDisplayName, lookupList,
                DependLookupFieldInternalName, CreatedDependLookupFieldInternalName);
        }

        /// <summary>
        /// Nothing is undone, so a column created by Apply stays on the site.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
