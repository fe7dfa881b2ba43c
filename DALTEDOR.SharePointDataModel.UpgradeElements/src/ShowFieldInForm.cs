/*
 * Makes one list column visible on the form chosen by FormType. It always passes true, so this
 * element only shows fields and never hides them. Rollback leaves the field visible.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class ShowFieldInForm : FieldUpgradeElement
    {
        public PAGETYPE FormType { get;set; }

        public override void ApplyFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            fieldServiceInst.SetFieldVisibleInForm(web, list, FieldInternalName, FormType, true);
        }

        public override void RollbackFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
        }
    }
}
