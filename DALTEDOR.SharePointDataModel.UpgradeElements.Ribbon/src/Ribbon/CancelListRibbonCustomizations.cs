/*
 * Removes the ribbon customizations of a named list or library by looking it up with ListService
 * and calling RibbonService.CancelAllCustomizations. No feature GUID is passed, whereas
 * RibbonUpgradeElement.Rollback cancels only by the GUID it stored in the context.
 */
using FluentRibbon;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements.Ribbon
{
    public class CancelListRibbonCustomizations : IUpgardeElement
    {
        public string ListInternalName { get; set; }
        public bool IsLibrary { get; set; }
        public ListForms ListForm { get; set; }

        public CancelListRibbonCustomizations()
        {
            ListForm = ListForms.Edit;
        }
        
        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var listService = new ListService() { IsLibrary = IsLibrary };
            var list = listService.GetList(web, ListInternalName);

            var ribbonService = new RibbonService();
            ribbonService.CancelAllCustomizations(web, list);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }

    }
}
