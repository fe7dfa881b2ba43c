/*
 * Creates a calculated site column on the web from the values set on this element, and deletes it
 * again on rollback. The values are either assigned one by one or copied from a
 * CalculatedColumnDefinition. Apply first has the site column service create a plain field of type
 * Calculated. It then sets the formula, output type, date and number formats, form visibility and
 * percentage display on that field and saves them with one Update call.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCalculateColumnToSite : IUpgardeElement
    {
        public string InternalName { get; set; }
        public string DisplayName { get; set; }
        public bool ShowInEditForm { get; set; }
        public bool ShowInNewForm { get; set; }
        public bool ShowAsPercentage { get; set; }
        public string Formula { get; set; }
        public SPFieldType OutputType { get; set; }
        public bool IsRequired { get; set; }
        public SPDateTimeFieldFormatType OutputDateFormatType { get; set; }
        public SPNumberFormatTypes OutputNumberFormatType { get; set; }

        public AddCalculateColumnToSite()
        {
            
        }

        /// <summary>
        /// ShowInEditForm and ShowInNewForm are not taken from the definition, so an element built
        /// here leaves both false unless they are set afterwards.
        /// </summary>
        public AddCalculateColumnToSite(CalculatedColumnDefinition column)
        {
            InternalName = column.InternalName;
            DisplayName = column.DisplayName;
            Formula = column.Formula;
            IsRequired = column.IsRequired;
            OutputDateFormatType = column.OutputDateFormatType;
            OutputNumberFormatType = column.OutputNumberFormatType;
            OutputType = column.OutputType;
            ShowAsPercentage = column.ShowAsPercentage;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            SPField field = SiteColumnServiceInst.CreateSiteColumn(web, InternalName, DisplayName, SPFieldType.Calculated, DisplayName, IsRequired, false);
            var calcField = field as SPFieldCalculated;
            calcField.Formula = Formula;
            calcField.OutputType = OutputType;
            calcField.DateFormat = OutputDateFormatType;
            calcField.DisplayFormat = OutputNumberFormatType;
            calcField.ShowInEditForm = ShowInEditForm;
            calcField.ShowInNewForm = ShowInNewForm;
            calcField.ShowAsPercentage = ShowAsPercentage;
            // The settings assigned above reach the stored field only through this Update; without
            // it they stay on the in-memory object.
            calcField.Update();
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            web.Fields.Delete(InternalName);
        }

        /// <summary>
        /// Each access builds a new SiteColumnService; no instance is kept between calls.
        /// </summary>
        private SiteColumnService SiteColumnServiceInst
        {
            get { return new SiteColumnService(); }
        }
    }
}
