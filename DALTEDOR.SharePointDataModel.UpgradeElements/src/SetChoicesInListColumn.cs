/*
 * Sets the choice values of one list column to Choices through ListFieldService; Rollback is
 * empty.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetChoicesInListColumn : FieldUpgradeElement
    {
        public string[] Choices { get; set; }

        /// <summary>
        /// Choices starts as an empty array, so an element with no configured choices passes an
        /// empty set rather than null.
        /// </summary>
        public SetChoicesInListColumn()
        {
            this.Choices = new string[] { };
        }

        public override void ApplyFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            fieldServiceInst.SetChoiceValues(web, list, FieldInternalName, Choices);
        }

        public override void RollbackFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
        }
    }
}
