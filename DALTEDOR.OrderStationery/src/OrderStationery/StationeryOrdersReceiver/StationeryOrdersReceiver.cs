/*
 * Guards the status of order items. Before an update is saved, ItemUpdating builds the stored
 * order from the list item and the proposed order from the event properties, then compares their
 * statuses. If the change is not allowed, it cancels the update with a message. Only members of
 * the stationery-responsible group may move a New order to Approved or CanceledByOwner, and New
 * cannot go straight to Done. Approved may move only to Done, and CanceledByUser, CanceledByOwner
 * and Done keep their status.
 */
using System.Linq;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using DALTEDOR.Logging;
using DALTEDOR.OrderStationery.Repository;
using DALTEDOR.OrderStationery.SharePointDataModel;

namespace OrderStationery.StationeryOrdersReceiver
{
   /// <summary>
   /// List Item Events
   /// </summary>
   public class StationeryOrdersReceiver : SPItemEventReceiver
   {
      private StationeryOrdersRepository stationeryRepository;

      public StationeryOrdersReceiver()
         : base()
      {
         StationeryDataModelRepositoryFactory factory = new StationeryDataModelRepositoryFactory();
         this.stationeryRepository = factory.StationeryModule.OrdersRepository;
      }

      private void CancelUpdating(SPItemEventProperties properties, string message)
      {
         // CancelWithError makes SharePoint reject the change and show ErrorMessage to the user.
         // This method does not stop ItemUpdating from continuing.
         properties.ErrorMessage = message;
         properties.Status = SPEventReceiverStatus.CancelWithError;
      }

      // occurs when user try to update an order
      // if the status change is not allowed cancel updating
      public override void ItemUpdating(SPItemEventProperties properties)
      {
         base.ItemUpdating(properties);
         StationeryOrdersEntity oldEntity = this.stationeryRepository.Create(properties.Web, properties.ListItem);
         StationeryOrdersEntity newEntity = this.stationeryRepository.Create(properties.Web, properties);
         // The group is looked up by its display name among the site collection's groups.
         SPGroup group = properties.Web.SiteGroups.Cast<SPGroup>().FirstOrDefault(g => g.Name == "Типовой портал. Ответственные за канцтовары");
         
         switch (oldEntity.Status)
         {
            case StationeryStatusType.New:
            { 
               // Only New → CanceledByOwner and New → Approved need group membership. New →
               // CanceledByUser, or staying New, passes for anyone.
               if (newEntity.Status == StationeryStatusType.CanceledByOwner &&  !properties.Web.IsCurrentUserMemberOfGroup(group.ID))
                  CancelUpdating(properties, "Вы не можете ставить статус Отклонена так, как не являетесь членом группы Типовой портал. Ответственные за канцтовары");
               if (newEntity.Status == StationeryStatusType.Approved && !properties.Web.IsCurrentUserMemberOfGroup(group.ID))
                  CancelUpdating(properties, "Вы не можете ставить статус Одобрена так, как не являетесь членом группы Типовой портал. Ответственные за канцтовары");
               // Done is refused from New even for group members, so an order must pass through
               // Approved first.
               if (newEntity.Status == StationeryStatusType.Done)
                  CancelUpdating(properties, "Новая заявка сначала должна быть одобрена.");
               break;
            }
            case StationeryStatusType.CanceledByUser:
            {
               // CanceledByUser, like CanceledByOwner and Done below, is final. Any other status
               // is refused, while a save that keeps the same status lets other field edits
               // through.
               if (newEntity.Status != StationeryStatusType.CanceledByUser)
                  CancelUpdating(properties, "Нельзя менять статус отзванной заявки");
               break;
            }
            case StationeryStatusType.CanceledByOwner:
            {
               if (newEntity.Status != StationeryStatusType.CanceledByOwner)
                  CancelUpdating(properties, "Нельзя менять статус отклоненной заявки");
               break;
            }
            case StationeryStatusType.Approved:
            {
               // From Approved, only Approved or Done pass.
               if (newEntity.Status != StationeryStatusType.Approved && newEntity.Status != StationeryStatusType.Done)
                  CancelUpdating(properties, "Статус одобренной заявки может быть изменен только на Выполнена");
               break;
            }
            case StationeryStatusType.Done:
            {
               if (newEntity.Status != StationeryStatusType.Done)
                  CancelUpdating(properties, "Нельзя менять статус выполненой заявки");
               break;
            }
         }
      }
   }
}
