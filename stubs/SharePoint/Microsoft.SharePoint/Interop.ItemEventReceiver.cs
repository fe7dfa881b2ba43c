// Stand-in for Microsoft.SharePoint.SPItemEventReceiver's event-firing switch: as in SharePoint, turning it off
// stops item events on the current thread (whoever fires events reads SPItemEventReceiver.FiringDisabled).
using System;

namespace Microsoft.SharePoint
{
    public partial class SPItemEventReceiver
    {
        [ThreadStatic]
        private static bool firingDisabled;

        /// <summary>True while code on this thread has turned item events off.</summary>
        internal static bool FiringDisabled => firingDisabled;

        protected bool EventFiringEnabled
        {
            get { return !firingDisabled; }
            set { firingDisabled = !value; }
        }
    }
}
