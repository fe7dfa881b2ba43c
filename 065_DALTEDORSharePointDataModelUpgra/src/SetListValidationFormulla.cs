using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.Logging.Utilities;
using DALTEDOR.SharePoint.Entities;
using DALTEDOR.SharePoint.Interoperation.Contracts;
using DALTEDOR.SharePoint.Interoperation.Queries;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetListValidationFormulla : ListUpgradeElement
    {
        public string ValidationFormulla { get; set; }
        public string ValidationMessage { get; set; }
        protected override void ApplyListSettings(Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            listService.SetValidationFormula(web, InternalName, ValidationFormulla, ValidationMessage);
        }

        protected override void RollbackListSettings(Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
        }
    }
}
