/*
 * Helpers for item event receivers: one cancels the current event with an error, the other reads a
 * field's incoming value.
 */
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseEventReceiverService
    {
        public virtual void TerminateUpdating(SPItemEventProperties properties, string message)
        {
            properties.ErrorMessage = message;
            properties.Status = SPEventReceiverStatus.CancelWithError;
            properties.Cancel = true;
            // Throwing after the cancel fields are set means this method never returns normally.
            throw new SPException(properties.ErrorMessage);
        }

        public virtual string GetNewValue(SPItemEventProperties properties, string fieldName)
        {
            var value = string.Empty;
            // The value being saved wins. When the update carries no value for the field, the
            // stored item value is used, and an empty string is returned when neither exists.
            if (properties.AfterProperties[fieldName] != null)
            {
                value = properties.AfterProperties[fieldName].ToString();
            }
            else
            {
                if (properties.ListItem != null && properties.ListItem[fieldName] != null)
                {
                    value = properties.ListItem[fieldName].ToString();
                }
            }

            return value;
        }
    }
}
