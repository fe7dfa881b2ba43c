/*
 * Base for ribbon changes that can be rolled back. Apply looks up the list, creates a new feature
 * GUID and stores it in the shared context under "FeatureId". Only then does it call the
 * subclass's ApplyRibbonSettings, which reads that GUID.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public abstract class RibbonUpgradeElement : IUpgardeElement
    {
        protected const string FeatureIdName = "FeatureId";
        protected Guid FeatureId { get; private set; }
        public string ListInternalName { get; set; }
        public bool IsLibrary { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var listService = new ListService() { IsLibrary = IsLibrary };
            var list = listService.GetList(web, ListInternalName);
            FeatureId = Guid.NewGuid();
            // Under the IDictionary contract, Add throws if the context already holds a
            // "FeatureId" entry.
            context.Add(FeatureIdName, FeatureId);
            ApplyRibbonSettings(web, list);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var service = new RibbonService();
            // Rollback reads the GUID from the context rather than from the property, so it works
            // on an instance that never ran Apply. With no entry, it does nothing.
            if (context.ContainsKey(FeatureIdName))
            {
                var listService = new ListService() { IsLibrary = IsLibrary };
                var list = listService.GetList(web, ListInternalName);
                service.CancelCustomization(web, list, (Guid)context[FeatureIdName]);
            }
        }

        protected abstract void ApplyRibbonSettings(SPWeb web, SPList list);
    }
}
