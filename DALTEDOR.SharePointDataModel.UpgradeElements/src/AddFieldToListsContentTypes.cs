/*
 * Adds an existing field, named by its internal name, to the content types of one list: Apply
 * resolves the list through ListService and passes the web, the list and the field name to
 * ListFieldService.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddFieldToListsContentTypes : IUpgardeElement
    {
        public string ListInternalName { get; set; }
        public string InternalName { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            SPList list = ListServiceInst.GetByInternalName(web, ListInternalName);
            ListFieldServiceInst.AddFieldToListsContentTypes(web, list, InternalName);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }

        /// <summary>
        /// Each access to either property creates a new service instance.
        /// </summary>
        private ListService ListServiceInst
        {
            get { return new ListService(); }
        }

        private ListFieldService ListFieldServiceInst
        {
            get { return new ListFieldService(); }
        }
    }
}
