/*
 * Helpers for SharePoint item event receivers: they read a field's new and old values, cancel an
 * event with an error, and attach a receiver to a content type. GetNewValue uses IsSyncEvent to
 * decide whether pending values in AfterProperties are available, and otherwise falls back to the
 * stored list item.
 */
using System;
using Microsoft.SharePoint;


namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class EventReceiverService
    {
        /// <summary>
        /// Sets the error message and the CancelWithError status on the event, then throws an
        /// SPException with the same text, so this call never returns normally and code after it in
        /// the receiver does not run.
        /// </summary>
        public virtual void TerminateUpdating(SPItemEventProperties properties, string message)
        {
            properties.ErrorMessage = message;
            properties.Status = SPEventReceiverStatus.CancelWithError;
            throw new SPException(properties.ErrorMessage);
        }

        public virtual bool IsSyncEvent(SPItemEventProperties properties)
        {
            return properties.EventType == SPEventReceiverType.ItemAdding ||
                   properties.EventType == SPEventReceiverType.ItemUpdating ||
                   properties.EventType == SPEventReceiverType.ItemDeleting;
        }

        public virtual string GetNewValue(SPItemEventProperties properties, string fieldName)
        {

            string retVal = String.Empty;
            // Only the adding, updating and deleting events carry pending values. During
            // ItemUpdating with AfterProperties["Title"] = "B", the result is "B". For
            // ItemUpdated, or when the field is absent from AfterProperties, the current item
            // value is read instead, and an empty string comes back when neither has a value.
            if (this.IsSyncEvent(properties) && properties.AfterProperties[fieldName] != null)
            {
                retVal = properties.AfterProperties[fieldName].ToString();
            }
            else
            {
                if (properties.ListItem != null && properties.ListItem[fieldName] != null)
                {
                    retVal = properties.ListItem[fieldName].ToString();
                }
            }
            return retVal;
        }

        public virtual string GetOldValue(SPItemEventProperties properties, string fieldName)
        {
            string retVal = String.Empty;
            if (properties.ListItem != null && properties.ListItem[fieldName] != null)
            {
                retVal = properties.ListItem[fieldName].ToString();
            }
            return retVal;
        }

        public void RegisterEventReceiverToContentType(SPContentType contentType, SPEventReceiverType type, string classFullName, string assemblyFullName, int sequenceNumber)
        {
            var itemUpdated = contentType.EventReceivers.Add();
            itemUpdated.Type = type;
            itemUpdated.Assembly = assemblyFullName;
            itemUpdated.Class = classFullName;
            itemUpdated.SequenceNumber = sequenceNumber;
            itemUpdated.Update();
            // Passing true also pushes the new receiver down to content types that inherit from
            // this one.
            contentType.Update(true);      
        }

    }
}
