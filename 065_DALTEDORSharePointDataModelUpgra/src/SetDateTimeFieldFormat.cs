using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetDateTimeFieldFormat:IUpgardeElement
    {
        private ListService listService = new ListService();
        private ListFieldService fieldService = new ListFieldService();

        public string ListInternalName { get; set; }

        public string FieldInternalName { get; set; }

        public SPDateTimeFieldFormatType DisplayFormat { get; set; }

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            Contract.Requires(!String.IsNullOrEmpty(this.ListInternalName));
            Contract.Requires(!String.IsNullOrEmpty(this.FieldInternalName));

            var list = listService.GetList(web, ListInternalName);
            fieldService.SetDateTimeFieldFormat(web, list, FieldInternalName, DisplayFormat);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            Contract.Requires(!String.IsNullOrEmpty(this.ListInternalName));
            Contract.Requires(!String.IsNullOrEmpty(this.FieldInternalName));

            var list = listService.GetList(web, ListInternalName);
            var format = (DisplayFormat == SPDateTimeFieldFormatType.DateOnly)? SPDateTimeFieldFormatType.DateTime: SPDateTimeFieldFormatType.DateOnly;
            fieldService.SetDateTimeFieldFormat(web, list, FieldInternalName, format);
        }
    }
}
