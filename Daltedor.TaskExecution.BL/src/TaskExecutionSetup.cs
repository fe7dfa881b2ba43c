/*
 * Installs the "TasksExecution" data model configuration into the given web. It then records that
 * web's server-relative URL in the property bag of the site collection's root web, not the target
 * web's, under "daltedor.taskexecution.installpath".
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;
using Microsoft.Practices.Unity;
using DALTEDOR.SharePointDataModel;
using Daltedor.TaskExecution.Repository;
using DALTEDOR.SharePoint.Interoperation;

namespace Daltedor.TaskExecution.BL
{
    public class TaskExecutionSetup
    {
		[Dependency]
		public DataModel DataModel { get; set; }
		[Dependency]
		public DataModelConfigurationService DataModelConfigurationService { get; set; }
		[Dependency]
		public WebPropertyBagService WebPropertyBagService { get; set; }

		public void Install(SPWeb web)
        {            
			DataModelConfigurationService.Install(DataModel, "TasksExecution", web);
			WebPropertyBagService.Add(web.Site.RootWeb, "daltedor.taskexecution.installpath", web.ServerRelativeUrl);
		}
    }
}
