/*
 * Removes a named content type from the New button of a list chosen by the inherited InternalName
 * and IsLibrary. Rollback is empty, so the content type does not come back.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class RemoveContentTypeFromNewButton : ListUpgradeElement
    {
        public string ContentTypeName { get; set; }
        protected override void ApplyListSettings(Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            // IsLibrary is passed on so that the lookup searches for the right kind of list.
            var listService = new ListService { IsLibrary =  IsLibrary};
            var list = listService.GetList(web, InternalName);
            var contentTypeService = new ContentTypeService();
            contentTypeService.DeleteContentTypeFromNewButton(web, list, ContentTypeName);
        }

        protected override void RollbackListSettings(Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
        }
    }
}
