/*
 * Adds one preset quick launch link to a site when run as an upgrade step, going through the
 * navigation repository factory; rollback does nothing.
 */
namespace DALTEDOR.Navigation
{
    using Microsoft.SharePoint;
    using Repository;
    using SharePointDataModel;

    /// <summary>
    /// QuickLaunchEntity must be set before Apply runs, because Apply passes it straight to the
    /// repository.
    /// </summary>
    public class AddLinkToList : IUpgardeElement
    {
        public QuickLaunchQuickLaunchEntity QuickLaunchEntity { get; set; }

        public void Apply(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            NavigationRepositoryFactory factory = new NavigationRepositoryFactory();
            QuickLaunchQuickLaunchRepository repo = factory.QuickLaunchModule.QuickLaunchRepository;
            repo.Add(QuickLaunchEntity, web);
        }

        /// <summary>
        /// Left empty, so an added link stays in place after rollback.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
        }
    }
}
