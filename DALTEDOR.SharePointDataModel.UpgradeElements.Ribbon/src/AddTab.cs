/*
 * Adds a whole ribbon tab to one list. The base class looks up the list and creates FeatureId
 * before ApplyRibbonSettings runs, and the tab targets the edit form unless ListForms is changed.
 */
using FluentRibbon;
using FluentRibbon.Definitions;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddTab : RibbonUpgradeElement
    {
        public TabDefinition Tab { get; set; }
        public ListForms ListForms { get; set; }

        public AddTab()
        {
            // Set the default.
            ListForms = ListForms.Edit;
        }

        protected override void ApplyRibbonSettings(SPWeb web, SPList list)
        {
            var ribbonService = new RibbonService();
            ribbonService.AddTab(web, list, FeatureId, Tab, ListForms);
        }

    }
}
