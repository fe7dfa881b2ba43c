/*
 * Wraps a navigation data model and installs one named module of it onto a site through
 * DataModelConfigurationService.
 */
namespace DALTEDOR.Navigation
{
    using Microsoft.SharePoint;
    using SharePointDataModel;

    public class NavigationSetup
    {
        private DataModel Model;

        public NavigationSetup(DataModel model)
        {
            this.Model = model;
        }

        public void Install(SPWeb web, string module)
        {
            new DataModelConfigurationService().Install(this.Model, module, web);
        }
    }
}
