/*
 * When the feature is activated on a web, this installs the "DepartmentMainPage" part of the
 * injected data model into that web. It then makes sure the web's quick launch has two entries, a
 * link to the web itself and a link to a calendar view. Both services arrive through Unity
 * property injection, as named by the Dependency attributes and the container named on the class.
 * They are dereferenced inside FeatureActivated, so they must be set before it runs.
 */
namespace DALTEDOR.Typical.Features.DALTEDOR.Typcal
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Microsoft.Practices.Unity;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Navigation;
    using global::DALTEDOR.Navigation.Repository;
    using global::DALTEDOR.Repository.Repository;
    using global::DALTEDOR.SharePoint.Interoperation.Service;
    using global::DALTEDOR.SharePoint.Unity;
    using global::DALTEDOR.Typical.BL;
    using global::DALTEDOR.Typical.Initialization;
    using global::DALTEDOR.SharePointDataModel;

    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("aa15624a-be66-41a0-8bee-bdbf95f3dddf")]
    [UnityContainer("DALTEDOR.UnityContainer")]
    public class DALTEDORTypcalEventReceiver : DALTEDORTypicalFeatureReceiver
    {
        [Dependency("DALTEDOR.Typical")]
        public DataModel DataModel { get; set; }

        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            var web = properties.Feature.Parent as SPWeb;
            this.DataModelConfigurationService.Install(this.DataModel, "DepartmentMainPage", web);
            QuickLaunchConfigure(web);
        }

        private void QuickLaunchConfigure(SPWeb web)
        {
            var repo = new NavigationRepositoryFactory();
            var ql = repo.QuickLaunchModule.QuickLaunchRepository;
            
            // The entities are read once, before either add, and both checks test this snapshot by
            // Title only. An existing entry with the same title but a different URL or order is
            // left untouched, and running activation again adds nothing new.
            var entities = ql.GetAllEntities(web, false);
            var listService = new ListService();
            var list = listService.GetList(web, "QuickLaunch");
            if (entities.Where(x => x.Title == "Главная").Count() == 0)
            {
                ql.Add(new QuickLaunchQuickLaunchEntity()
                    {
                        Title = "Главная",
                        LinkURL = new SPFieldUrlValue(web.ServerRelativeUrl),
                        Indent = 0,
                        OrderNumber = 1
                    }, web);
            }

            if (entities.Where(x => x.Title == "Календарь подразделения").Count() == 0)
            {
                // The link is the web's server-relative URL plus a fixed path, so a web at "/dept"
                // gets "/dept/Lists/List/calendar.aspx".
                ql.Add(new QuickLaunchQuickLaunchEntity()
                    {
                        Title = "Календарь подразделения",
                        LinkURL = new SPFieldUrlValue(web.ServerRelativeUrl + "/Lists/List/calendar.aspx"),
                        Indent = 0,
                        OrderNumber = 3
                    }, web);
            }
        }
    }
}
