/*
 * Abstract base for upgrade elements that act on a site-level column rather than a list field.
 * Apply and Rollback pass the same model, web and context to the abstract ApplyFieldSettings and
 * RollbackFieldSettings, which subclasses implement.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Taxonomy;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public abstract class SiteFieldUpgradeElement : IUpgardeElement
    {
        public ColumnDefinition ColumnDefinition { get; set; }
        /// <summary>
        /// Each read creates a new SiteColumnService, so no service state carries over between
        /// calls.
        /// </summary>
        protected SiteColumnService siteColumnServiceInst
        {
            get
            {
                SiteColumnService siteColumnServiceInst = new SiteColumnService();
                return siteColumnServiceInst;
            }
        }
        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            ApplyFieldSettings(model, web, context);
        }

        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            RollbackFieldSettings(model, web, context);
        }

        public abstract void ApplyFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context);

        public abstract void RollbackFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context);
    }
}
