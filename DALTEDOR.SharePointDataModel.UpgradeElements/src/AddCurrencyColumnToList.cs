/*
 * Adds a currency column to a list, passing false as the last argument of the field service's
 * Create call.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCurrencyColumnToList: AddColumnToList
    {
        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            ListFieldServiceInst.Create(web, list, SPFieldType.Currency, InternalName, DisplayName, false);
        }
    }
}
