/*
 * Registers an event receiver class, named by class and assembly, for one event type on a content
 * type found by id in the given web. It is a single upgrade step with no rollback.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class RegisterEventReceiverToContentType : IUpgardeElement
    {
        public SPContentTypeId ContentTypeId { get; set; }
        public SPEventReceiverType EventReceiverType { get; set; }
        public string ClassFullName { get; set; }
        public string AssemblyFullName { get; set; }
        /// <summary>
        /// Passed through unchanged to set the receiver's order among the content type's receivers.
        /// </summary>
        public int SequenceNumber { get; set; }

        EventReceiverService eventReceiverService = new EventReceiverService();

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // The content type is looked up by id in this web's collection.
            SPContentType contentType = web.ContentTypes[ContentTypeId];

            eventReceiverService.RegisterEventReceiverToContentType(
                contentType, EventReceiverType, ClassFullName, AssemblyFullName, SequenceNumber);
        }

        /// <summary>
        /// Nothing is undone, so the receiver stays registered.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
