/*
 * Adds an existing site column, found by InternalName, to a list found by ListInternalName. On
 * rollback it deletes the field with that internal name from the list. Each service property
 * builds a new service, so Apply and Rollback share only the two names.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddSiteColumnToList : IUpgardeElement
    {
       
        public string ListInternalName { get; set; }
        public string InternalName { get; set; }

        internal ListService ListServiceInst
        { get { return new ListService(); } }
        
        internal ListFieldService ListFieldServiceInst
        { get { return new ListFieldService(); } }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var sPList = ListServiceInst.GetByInternalName(web, ListInternalName);
            ListFieldServiceInst.CreateFromSiteColumn(web, InternalName, sPList);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var sPList = ListServiceInst.GetByInternalName(web, ListInternalName);
            ListFieldServiceInst.Delete(web, sPList, InternalName);
        }
    }
}
