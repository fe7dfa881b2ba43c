/*
 * Adds the TaskPage module to the data model with a single upgrade, 0→1, which puts a Quick Launch
 * link titled Поручения, pointing to TaskPage.aspx, under the Lists heading, with
 * AddChildWebUrlPrefix set.
 */
using Microsoft.SharePoint.Navigation;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;

namespace DALTEDOR.OfficeDocuments.SharePointDataModel
{
    public class TaskPageDataModelConfigurator
    {
        public void Configure(DataModel dataModel)
        {
            dataModel.Module("TaskPage")
                .Upgrade(0, 1, "")
                .Do(new AddNavigationNodeToQuickLaunch
                {
                    NavigationUrl = "TaskPage.aspx",
                    NodeTitle = "Поручения",
                    Heading = SPQuickLaunchHeading.Lists,
                    AddChildWebUrlPrefix = true
                })
                ;
        }
    }
}
