/*
 * Replaces a control in an existing ribbon group of a named list with ControlDefinition at
 * position Sequence, under the caller-set FeatureId. Because the class implements IUpgardeElement
 * directly, the FeatureId is not generated here and nothing is recorded in the context.
 */
using FluentRibbon.Definitions;
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements.Ribbon
{
    public class ReplaceExistingRibbonControlAction : IUpgardeElement
    {
        public ControlDefinition ControlDefinition { get; set; }
        public Guid FeatureId {get;set;}
        public string ListInternalName { get; set; }
        public bool IsLibrary { get; set; }
        public string ExistingControlGroupID { get; set; }
        /// <summary>
        /// No constructor sets Sequence, so it stays 0 unless the caller assigns it.
        /// </summary>
        public int Sequence { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var listService = new ListService() { IsLibrary = IsLibrary };
            var list = listService.GetList(web, ListInternalName);
            var ribbonService = new RibbonService();
            ribbonService.ReplaceControl(web, list, FeatureId, ControlDefinition, ExistingControlGroupID, Sequence);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
