using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Workflow;
using Microsoft.Practices.Unity;
using DALTEDOR.SharePoint.Unity;

using DALTEDOR.ApplicationTrip.BL;
using DALTEDOR.ApplicationTrip.Initialization;

using DALTEDOR.Security;

namespace DALTEDOR.ApplicationTrip.Features.ApplicationTrip
{
    /// <summary>
    /// Событие на активацию функции в веб-разделе.
    /// Выполняет установку и назначает права на списки веб-раздела
    /// </summary>
    [Guid("7a22673d-e7e0-4474-a25c-14bfa967f7b6")]
    [UnityContainer("DALTEDOR.ApplicationTrip.UnityContainer")]
    public class ApplicationTripEventReceiver : ApplicationTripFeatureReceiver
    {

        #region свойства (внедрение зависимостей)

        [Dependency]
        public ApplicationTripSetup ApplicationTripSetup { get; set; }

        [Dependency("DALTEDOR.ApplicationTrip.SecurityPolicy")]
        public SecurityPolicy SecurityPolicy { get; set; }

        #endregion

        [Dependency]
        public ElevatedPrivilegesSecurityManager ElevatedPrivilegesSecurityManager { get; set; }

        /// <summary>
        /// Обработчик активации функции.
        /// Выполняет установку в веб-разделе и назначает права на его списки
        /// </summary>
        /// <param name="properties"></param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;
            /*
             * Установка в веб-разделе
             */
            ApplicationTripSetup.Install(web);
            /*
             * Назначение прав на списки веб-раздела согласно политике безопасности
             */
            foreach (SPList list in web.Lists)
                ElevatedPrivilegesSecurityManager.AssignPermissions(list, new SecurityContext
                {
                    Web = web,
                    List = list
                },
                SecurityPolicy);
        }
    }
}
