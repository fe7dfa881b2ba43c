/*
 * Reorders the fields shown in a list's forms for one content type. The list is looked up by
 * ListInternalName and the ordering is handed to ListViewService. NotDeleteFields chooses between
 * two service calls. Rollback does nothing, so the earlier order is not restored.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class ReorderFieldsInListForms : IUpgardeElement
    {
        #region Properties

        /// <summary>
        /// Each read returns a new ListService; nothing is cached between calls.
        /// </summary>
        internal ListService ListServiceInst
        {
            get
            {
                return new ListService();
            }
        }

        internal ListViewService ListViewServiceInst
        {
            get
            {
                return new ListViewService();
            }
        }

        public string ListInternalName { get; set; }
        /// <summary>
        /// Field internal names, in the order they should appear in the forms.
        /// </summary>
        public string[] InternalNames { get; set; }
        public string contentTypeName { get; set; }

        public bool NotDeleteFields { get; set; }

        #endregion

        #region Methods

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            SPList list = ListServiceInst.GetByInternalName(web, ListInternalName);
            
            // When NotDeleteFields is true, the variant that keeps fields is used; otherwise the
            // plain reorder runs, and the service decides what happens to fields not listed.
            if(NotDeleteFields)
                ListViewServiceInst.ReorderFieldsInListFormsWithoutDeleting(web, list, InternalNames, contentTypeName);
            else
                ListViewServiceInst.ReorderFieldsInListForms(web, list, InternalNames, contentTypeName);
            
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }

        #endregion
    }
}
