/*
 * Removes an event receiver from a list, matched by event type, assembly name and class name.
 * Rollback does not add it back.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Удалить обработчик событий из списка
    /// </summary>
    public class RemoveEventReceiverFromList : ListUpgradeElement
    {
        public string AssemblyFullName
        {
            get;
            set;
        }

        public string ClassFullName
        {
            get;
            set;
        }

        /// <summary>
        /// Тип события (добавление, удаление и т.д.)
        /// </summary>
        public SPEventReceiverType EventReceiverType
        {
            get;
            set;
        }

        protected override void ApplyListSettings(SPWeb web, IDictionary<String, Object> context)
        {
            // All three values, together with the list's InternalName, are passed to the inherited
            // list service, which does the matching and deletion.
            this.listService.DeleteEventReceiver(web, InternalName, EventReceiverType, AssemblyFullName, ClassFullName);
        }

        protected override void RollbackListSettings(SPWeb web, IDictionary<String, Object> context)
        {
            //nothing to do
        }
    }
}
