/*
 * Registers an event receiver class, given by assembly and class name, on a list for one event
 * type, and unregisters it on rollback. The list comes from the base class's InternalName, and
 * listService has already been set up for a list or a library before these hooks run. Nothing is
 * read from or written to the context.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddEventReceiverToList: ListUpgradeElement
    {
        public String AssemblyFullName { get; set; }

        public String ClassFullName { get; set; }

        public SPEventReceiverType EventReceiverType { get; set; }

        public AddEventReceiverToList()
        {

        }

        public AddEventReceiverToList(ListDefinition listDefinition):base(listDefinition)
        {

        }

        /// <summary>
        /// The base constructor takes the list name and the library flag; the receiver's identity
        /// is set here.
        /// </summary>
        public AddEventReceiverToList(ListDefinition listDefinition, string assemblyFullName, string classFullName, SPEventReceiverType eventReceiverType):base(listDefinition)
        {
            AssemblyFullName = assemblyFullName;
            ClassFullName = classFullName;
            EventReceiverType = eventReceiverType;
        }

        /// <summary>
        /// The call passes the same four values that Rollback passes, so removal finds the same
        /// registration.
        /// </summary>
        protected override void ApplyListSettings(SPWeb web, IDictionary<string, object> context)
        {
            listService.AddEventReceiver(web, InternalName, EventReceiverType, AssemblyFullName, ClassFullName);
        }

        /// <summary>
        /// This matches on assembly, class and event type, so those properties must be the same as
        /// they were during Apply.
        /// </summary>
        protected override void RollbackListSettings(SPWeb web, IDictionary<string, object> context)
        {
            listService.DeleteEventReceiver(web, InternalName, EventReceiverType, AssemblyFullName, ClassFullName);
        }
    }
}
