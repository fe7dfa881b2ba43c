/*
 * Creates a site group with the given name and description on Apply, and deletes the group with
 * that name on Rollback, passing no state through the context dictionary.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class CreateUsersGroup:IUpgardeElement
    {
        

        public string Name { get; set; }
        public string Description { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            GroupService.CreateGroup(web, Name, Description);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // Rollback finds the group by Name only, so Name must stay the same between Apply and
            // Rollback.
            GroupService.DeleteGroup(web, Name);
        }
    }
    
}
