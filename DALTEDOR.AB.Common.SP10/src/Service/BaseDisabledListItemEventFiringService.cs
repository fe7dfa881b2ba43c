/*
 * Turns event firing off on construction and restores the earlier value on Dispose, so it is meant
 * to wrap item updates in a using block.
 */
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.AB.Common.SP10.Service
{
	public class BaseDisabledListItemEventFiringService : SPItemEventReceiver, IDisposable
	{
		private bool oldValue;
        
		public BaseDisabledListItemEventFiringService()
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
