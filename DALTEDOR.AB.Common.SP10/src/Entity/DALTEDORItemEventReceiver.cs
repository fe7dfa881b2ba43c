/*
 * Exposes the inherited EventFiringEnabled setting publicly, passing reads and writes straight to
 * the base receiver.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.AB.Common.SP10.Entity
{
	public class DALTEDORItemEventReceiver : SPItemEventReceiver
	{
		public new bool EventFiringEnabled
		{
			get { return base.EventFiringEnabled; }
			set { base.EventFiringEnabled = value; }
		}
	}
}
