/*
 * Swaps the tab identified by OldTabId for Tab on one list, using the FeatureId that
 * RibbonUpgradeElement.Apply generates just before it calls ApplyRibbonSettings.
 */
using FluentRibbon.Definitions;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements.Ribbon
{
    public class ReplaceTab : RibbonUpgradeElement
    {
        public TabDefinition Tab { get; set; }
        public string OldTabId { get; set; }


        protected override void ApplyRibbonSettings(SPWeb web, SPList list)
        {
            var ribbonService = new RibbonService();
            ribbonService.ReplaceTab(web, list, FeatureId, Tab, OldTabId);
        }
    }
}
