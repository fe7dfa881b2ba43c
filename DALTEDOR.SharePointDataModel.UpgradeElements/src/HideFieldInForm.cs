/*
 * Field upgrade element that hides one field on one list form. ApplyFieldSettings asks the
 * inherited field service to make FieldInternalName invisible on the form named by FormType.
 * Rollback leaves the field hidden.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class HideFieldInForm : FieldUpgradeElement
    {
        public PAGETYPE FormType { get; set; }

        /// <summary>
        /// With this constructor or the two-argument one, FormType keeps the enum's default value
        /// until it is set.
        /// </summary>
        public HideFieldInForm()
        {
        }

        public HideFieldInForm(ListDefinition listDefinition, ColumnDefinition columnDefinition) :
            base(listDefinition, columnDefinition)
        {
        }

        public HideFieldInForm(ListDefinition listDefinition, ColumnDefinition columnDefinition, PAGETYPE formType) :
            base(listDefinition, columnDefinition)
        {
            FormType = formType;
        }

        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
            fieldServiceInst.SetFieldVisibleInForm(web, list, FieldInternalName, FormType, false);
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
        }
    }
}
