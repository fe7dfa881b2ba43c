// Stand-in for SharePoint's firing of item event receivers: SPListItem.Update and Delete run the list's registered
// receivers (found by the registered assembly's name and class) on the calling thread, unless a receiver has turned
// event firing off. The -ing events run before the store changes; a receiver that cancels makes the change throw an
// SPException with its error message, as SharePoint does. The -ed events run after; a failing one is logged. The properties carry the values
// as a list form posts them: a lookup as its ID, a date in ISO 8601.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Microsoft.SharePoint
{
    public partial class SPItemEventReceiver
    {
        public virtual void ItemDeleted(SPItemEventProperties properties)
        {
        }
    }

    public partial class SPListItem
    {
        private void FireItemEvent(SPEventReceiverType type, int itemId, IDictionary<string, object> before, IDictionary<string, object> after)
        {
            if (SPItemEventReceiver.FiringDisabled) return;
            foreach (var record in ParentList.Data.EventReceivers.Where(r => r.Type == (int)type).OrderBy(r => r.SequenceNumber).ToList())
            {
                var receiverType = ReceiverType(record.Assembly, record.Class);
                if (receiverType == null) continue;
                var receiver = (SPItemEventReceiver)Activator.CreateInstance(receiverType);
                var properties = new SPItemEventProperties(type, ParentList, itemId) { CurrentUserId = ParentList.ParentWeb.CurrentUser.ID };
                properties.BeforeUrl = SharePointStandIn.Urls.Combine(ParentList.Data.Url, Data.Path);
                foreach (var value in before) properties.BeforeProperties[value.Key] = FormValue(value.Key, value.Value);
                foreach (var value in after) properties.AfterProperties[value.Key] = FormValue(value.Key, value.Value);
                switch (type)
                {
                    case SPEventReceiverType.ItemAdding: receiver.ItemAdding(properties); break;
                    case SPEventReceiverType.ItemUpdating: receiver.ItemUpdating(properties); break;
                    case SPEventReceiverType.ItemDeleting: receiver.ItemDeleting(properties); break;
                    case SPEventReceiverType.ItemAdded: RunLogged(() => receiver.ItemAdded(properties), record.Class, type); break;
                    case SPEventReceiverType.ItemUpdated: RunLogged(() => receiver.ItemUpdated(properties), record.Class, type); break;
                    case SPEventReceiverType.ItemDeleted: RunLogged(() => receiver.ItemDeleted(properties), record.Class, type); break;
                }
                if (properties.Cancel)
                    throw new SPException(string.IsNullOrEmpty(properties.ErrorMessage) ? "An event receiver has canceled the request." : properties.ErrorMessage);
                // As SharePoint, what an -ing receiver sets in AfterProperties is what gets stored.
                if (type == SPEventReceiverType.ItemAdding || type == SPEventReceiverType.ItemUpdating)
                    foreach (var value in properties.AfterProperties)
                        if (!after.ContainsKey(value.Key) || !Equals(FormValue(value.Key, after[value.Key]), value.Value)) after[value.Key] = value.Value;
            }
        }

        /// <summary>As SharePoint, an -ed receiver (asynchronous unless registered otherwise) runs after the change: its
        /// failure is logged and the change stays.</summary>
        private static void RunLogged(Action receiver, string className, SPEventReceiverType type)
        {
            try
            {
                receiver();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("event receiver " + className + " failed in " + type + " (logged, the change stays): " + e.Message);
            }
        }

        private object FormValue(string fieldName, object value)
        {
            if (value is DateTime date) return date.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            var text = value as string;
            var field = ParentList.Fields.TryGetFieldByStaticName(fieldName);
            if (text != null && field != null && field.Type == SPFieldType.Lookup && text.Contains(";#"))
                return text.Substring(0, text.IndexOf(";#", StringComparison.Ordinal));
            return value;
        }

        /// <summary>As SharePoint, a receiver that can't be loaded is logged and skipped; the change goes on.</summary>
        private static Type ReceiverType(string assemblyName, string className)
        {
            try
            {
                var name = new AssemblyName(assemblyName).Name;
                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? Assembly.Load(name);
                return assembly.GetType(className, true);
            }
            catch (Exception e) when (e is System.IO.IOException || e is TypeLoadException || e is BadImageFormatException)
            {
                System.Diagnostics.Trace.WriteLine("Event receiver " + className + " (" + assemblyName + ") can't be loaded: " + e.Message);
                return null;
            }
        }
    }
}
