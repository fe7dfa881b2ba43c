/*
 * Adds one ribbon control to a named list or library. Apply looks up the list through ListService,
 * then passes it to RibbonService with the caller-supplied feature GUID, group ID and sequence.
 * Unlike the RibbonUpgradeElement subclasses, this class does not generate the feature GUID and
 * writes nothing to the context.
 */
using FluentRibbon.Definitions;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddControlToRibbon : IUpgardeElement
    {
        public ControlDefinition Control { get; set; }
        public int ControlSequence { get; set; }
        public string ControlGroupId { get; set; }
        public string ListInternalName { get; set; }

        public Guid featureGuid { get; set; }

        public bool IsLibrary { get; set; }

        /// <summary>
        /// By default the control goes into the Ribbon.List.CustomizeList group at sequence 1, and
        /// Control stays null until the caller assigns it.
        /// </summary>
        public AddControlToRibbon()
        {
            Control = null;
            ControlSequence = 1;
            ControlGroupId = "Ribbon.List.CustomizeList";
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = ListService.GetList(web, ListInternalName);
            RibbonService.AddControl(web, list, featureGuid, Control, ControlGroupId, ControlSequence);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }

        /// <summary>
        /// A new ListService is built on each access, so the lookup uses the IsLibrary value
        /// current at call time.
        /// </summary>
        private ListService ListService
        {
            get { return new ListService() { IsLibrary = IsLibrary }; }
        }

        private RibbonService RibbonService
        {
            get { return new RibbonService(); }
        }
    }
}
