/*
 * Item event receiver for a document list that hands all work to DocumentReceivers, injected from
 * the Unity container named on the class. Before an item is added, it sets the document numbers
 * and title. After an add, it moves the file and links reverse lookups. After an update, it moves
 * the file and refreshes lookup links.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using DALTEDOR.OfficeDocuments.BL.Receivers;
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.OfficeDocuments.DocumentsReceiver
{
    [UnityContainer("DALTEDOR.OfficeDocuments.UnityContainer")]
    public class DocumentsReceiver : DALTEDOR.OfficeDocuments.Initialization.OfficeDocumentsUnityEventReceiver
    {
        [Dependency]
        public DALTEDOR.OfficeDocuments.BL.Receivers.DocumentReceivers DocumentReceiverBL { get; set; }

        public override void ItemUpdated(Microsoft.SharePoint.SPItemEventProperties properties)
        {
            base.ItemUpdated(properties);
            // Event firing is off during MoveFileTo, so changes it makes do not raise this
            // receiver's events again. The finally block turns firing back on even if the move
            // throws, and UpdateLookupConnect then runs with events on.
            base.EventFiringEnabled = false;
            try
            {
                DocumentReceiverBL.MoveFileTo(properties);
            }
            finally
            {
                base.EventFiringEnabled = true;
            }
            DocumentReceiverBL.UpdateLookupConnect(properties);
        }

        public override void ItemAdded(SPItemEventProperties properties)
        {
            base.ItemAdded(properties);
            // Unlike ItemUpdated, these calls run with event firing left on.
            DocumentReceiverBL.MoveFileTo(properties);
            DocumentReceiverBL.ReverseLookupConnect(properties);         
        }

        public override void ItemAdding(SPItemEventProperties properties)
        {
            // Numbers are set before the title, and both are set before base.ItemAdding runs.
            base.EventFiringEnabled = false;
            try
            {
                DocumentReceiverBL.SetDocumentNumbers(properties);
                DocumentReceiverBL.SetDocumentTitle(properties);
            }
            finally
            {
                base.EventFiringEnabled = true;
            }
            base.ItemAdding(properties);
        }
    }
}
