/*
 * Deletes a list found by its internal name through ListService. Rollback is empty, so a deleted
 * list is not restored.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class RemoveList : IUpgardeElement
    {
        public string InternalName { get; set; }

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            // No IsLibrary is set here, so the service runs with its default.
            var listService = new ListService();
            listService.DeleteByInternalName(web, InternalName);
        }

        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
        }
    }
}
