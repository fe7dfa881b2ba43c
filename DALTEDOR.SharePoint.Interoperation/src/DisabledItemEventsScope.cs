/*
 * Suppresses SharePoint item event firing from construction until Dispose, which restores the
 * value read at construction; meant for a using block.
 */
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePoint.Interoperation
{
    public class DisabledItemEventsScope : SPItemEventReceiver, IDisposable
    {
        private bool oldValue;

        public DisabledItemEventsScope()
        {
            oldValue = EventFiringEnabled;
            EventFiringEnabled = false;
        }

        public void Dispose()
        {
            EventFiringEnabled = oldValue;
        }
    }

}
