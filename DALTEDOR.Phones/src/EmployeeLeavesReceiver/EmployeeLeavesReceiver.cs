/*
 * Item event receiver that keeps an absent-employees list item's Title equal to the LeavesTitle
 * computed by the leaves repository. It recomputes the value after each add and after each update.
 * Both events go through SetTitle, which loads the item as an entity, copies the value and saves
 * it.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using DALTEDOR.Logging;
using DALTEDOR.Phones.Repository;
using DALTEDOR.SharePoint.Interoperation;

namespace DALTEDOR.Phones.EmployeeLeavesReceiver
{
    /// <summary>
    /// List Item Events
    /// </summary>
    public class EmployeeLeavesReceiver : SPItemEventReceiver
    {
        private static readonly ILog Logger = new Logger { ApplicationName = "DALTEDOR.Phones.EmployeeLeavesReceiver" };

        /// <summary>
        /// An item was added.
        /// </summary>
        public override void ItemAdded(SPItemEventProperties properties)
        {
            base.ItemAdded(properties);
            
            Logger.Info("EmployeeLeavesReceiver.ItemAdded started", "");
            SetTitle(properties);
        }

        public override void ItemUpdated(SPItemEventProperties properties)
        {
            base.ItemUpdated(properties);

            Logger.Info("EmployeeLeavesReceiver.ItemUpdated started", "");
            SetTitle(properties);
        }
        
        /// <summary>
        /// Any exception is logged and swallowed, so a failure here never reaches the code that
        /// saved the item.
        /// </summary>
        private void SetTitle(SPItemEventProperties properties)
        {
            try
            {
                var phoneRepositoryFactory = new DALTEDORPhonesRepositoryFactory();
                var employeeLeavesRepository = phoneRepositoryFactory.LeavesModule.EmployeeLeavesRepository;

                // Saving the item inside this scope keeps the write from raising ItemUpdated
                // again. Without it, this receiver would call SetTitle on its own update over and
                // over.
                using (new DisabledItemEventsScope())
                {
                    var employeeLeavesEntity = employeeLeavesRepository.Create(properties.Web, properties.ListItem);
                    employeeLeavesEntity.Title = employeeLeavesEntity.LeavesTitle;
                    // Passes updateVersion: false to the repository's Update for this title-only
                    // write.
                    employeeLeavesRepository.Update(employeeLeavesEntity, properties.Web, updateVersion: false);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка при установке значения поля \"Название\" списка \"Отсутствующие сотрудники\"", ex, "EmployeeLeavesReceiver");
            }
        }
    }
}
