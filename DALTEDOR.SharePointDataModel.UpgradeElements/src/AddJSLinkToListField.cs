/*
 * Sets a JSLink script on one field of a list, found by the list's internal name, and removes it
 * on rollback. Both directions look the list up afresh and call the field service with the same
 * field name and script path. They then call list.Update to save the list.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddJSLinkToListField : IUpgardeElement
    {
        public string ListInternalName { get; set; }
        public string InternalName { get; set; }
        public string ScriptPath { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = ListServiceInst.GetByInternalName(web, ListInternalName);
            ListFieldServiceInst.SetJSLinkToField(web, list, InternalName, ScriptPath);
            list.Update();
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = ListServiceInst.GetByInternalName(web, ListInternalName);
            ListFieldServiceInst.DeleteJSLinkField(web, list, InternalName, ScriptPath);
            list.Update();
        }

        /// <summary>
        /// Each access builds a new service object, so Apply and Rollback keep no state between
        /// them.
        /// </summary>
        protected internal ListService ListServiceInst
        {
            get { return new ListService(); }
        }

        protected internal ListFieldService ListFieldServiceInst
        {
            get { return new ListFieldService(); }
        }
    }
}
