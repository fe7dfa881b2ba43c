/*
 * Carries what a notification rule and its template need about one event: the current entity and,
 * for before-events, the previous one, plus the site and web, the event name, extra objects and
 * the author. Create derives it from SharePoint item event properties. Rules then read it through
 * condition checks and IsPropertyChanged, and templates reach it through the report data model. A
 * system-account copy of the web is opened on demand and owned by the context, so the context must
 * be disposed to release it.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections;
using System.Reflection;

namespace DALTEDOR.Notification
{
	public class NotificationContext : IDisposable
	{
		private SPWeb securityWeb;
		private SPSite securitySite;

		/// <summary>
		/// Opened once on first access with the system account token, for the same site and web,
		/// then cached. It stays null while Web is unset. The site ID comes from Site when set,
		/// otherwise from Web.
		/// </summary>
		public SPWeb SecurityWeb
		{
			get
			{
				if (securityWeb != null)
					return securityWeb;
				if (Web == null)
					return null;
				// The SPSite and the web it opens belong to this context and are released in
				// Dispose.
				securitySite = new SPSite(Site != null ? Site.ID : Web.Site.ID, SPUserToken.SystemAccount);
				securityWeb = securitySite.OpenWeb(Web.ID);
				return securityWeb;
			}
		}

        public PrincipalService PrincipalService { get; private set; }
		public BaseEntity CurrentEntity { get; set; }

		public BaseEntity PreviousEntity { get; set; }

		public SPWeb Web { get; set; }

		public SPSite Site { get; set; }

		public Hashtable CustomObjects { get; private set; }

		public string EventType { get; set; }

		/// <summary>
		/// Each context starts with its own empty object table and a new PrincipalService; Create
		/// replaces the service with the one passed in.
		/// </summary>
		public NotificationContext()
		{
			CustomObjects = new Hashtable();
		    this.PrincipalService = new PrincipalService();
		}

		public NotificationContext(SPSite site)
			: this()
		{
			Site = site;
		}

		public NotificationContext(SPSite site, SPWeb web)
			: this(site)
		{
			Web = web;
		}

		public static NotificationContext Create(SPItemEventProperties properties, IRepositoryFactory repositoryFactory, PrincipalService service)
		{
			// Wraps the stored list item, using the repository for the event's list.
			var itemEntity = repositoryFactory.GetRepository(properties.List).Create(properties.Web, properties.ListItem);
			var context = new NotificationContext
            {
                Site = properties.Site, 
                Web = properties.Web,
                EventType = properties.EventType.ToString(),
                PrincipalService = service,
            };
            // For ItemAdding and ItemUpdating the stored item is the previous state and the
            // current entity is built from the event properties, so both are set and change checks
            // can run. For ItemDeleting, ItemAdded and ItemUpdated only CurrentEntity is set. Any
            // other event type throws.
            switch(properties.EventType)
            {
                case SPEventReceiverType.ItemAdding:
                case SPEventReceiverType.ItemUpdating:
                    context.PreviousEntity = itemEntity;
                    context.CurrentEntity = repositoryFactory.GetRepository(properties.List).Create(properties.Web, properties);
                    break;
                case SPEventReceiverType.ItemDeleting:
                case SPEventReceiverType.ItemAdded:
                case SPEventReceiverType.ItemUpdated:
                    context.CurrentEntity = itemEntity;
                    break;
                default:
                    throw new InvalidOperationException("Невозможно создать контект оповещений для указанного типа событий");
            }

			return context;
		}

		/// <summary>
		/// Проверяет, изменилось ли свойство элемента
		/// </summary>
		/// <param name="propertyName">Имя свойства</param>
		/// <returns>true - свойство изменилось</returns>
		public bool IsPropertyChanged(PropertyInfo propertyName)
		{
			// Both entities must be non-null, because reading an instance property through
			// reflection on a null target throws; only ItemAdding and ItemUpdating contexts from
			// Create get a PreviousEntity.
			var newValue = propertyName.GetValue(CurrentEntity);
			var oldValue = propertyName.GetValue(PreviousEntity);
			// Lookup values count as changed only when their LookupId differs, so the same item
			// with a different display text is unchanged. Other values use object Equals, where
			// two nulls are equal.
			if (newValue is SPFieldLookupValue && oldValue is SPFieldLookupValue)
				return !((SPFieldLookupValue)newValue).LookupId.Equals(((SPFieldLookupValue)oldValue).LookupId);
			return !Equals(newValue, oldValue);
		}

		/// <summary>
		/// Автор события
		/// </summary>
		public string Author { get; set; }


		#region Члены IDisposable

		private bool disposedValue = false;

		/// <summary>
		/// Releases the web before its site. The flag is set even when disposing is false, so later
		/// calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposedValue)
			{
				if (disposing)
				{
					if (this.securityWeb != null)
						this.securityWeb.Dispose();
					if (this.securitySite != null)
						this.securitySite.Dispose();
				}
			}
			this.disposedValue = true;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion
	}
}
