/*
 * Removes existing ribbon controls, named by the IDs in ExistingControlIDs, from one form of a
 * list, by default the edit form. The call is tagged with the FeatureId that the base class
 * generated during Apply.
 */
using FluentRibbon;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements.Ribbon
{
    public class RemoveRibbonElementsFromList : RibbonUpgradeElement
    {
        public string[] ExistingControlIDs { get; set; }
        public ListForms ListForm { get; set; }

        public RemoveRibbonElementsFromList()
        {
            ListForm = ListForms.Edit;
        }

        protected override void ApplyRibbonSettings(SPWeb web, SPList list)
        {
            var ribbonService = new RibbonService();
            ribbonService.RemoveControl(web, list, FeatureId, ListForm, ExistingControlIDs);
        }
    }
}
