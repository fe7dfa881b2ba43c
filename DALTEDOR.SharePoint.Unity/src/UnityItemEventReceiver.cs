using Microsoft.SharePoint;
using Microsoft.Practices.Unity;
using DALTEDOR.SharePoint.Interoperation;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using Microsoft.Office.Server.Diagnostics;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Унитизированный ресивер
	/// </summary>
	public class UnityItemEventReceiver : SPItemEventReceiver, IUnityContainerOwner
	{
		/// <summary>
		/// Обработчик событий элемента, созданный с поддержкой Unity Container.
		/// </summary>
		public UnityItemEventReceiver()
		{
			try
			{
				UnityConfiguration();
				UnityLocator.BuildUp(this);
			}
			catch (System.Exception exception)
			{
				PortalLog.LogString(exception.ToString());
				if (exception.InnerException != null)
					PortalLog.LogString(exception.InnerException.ToString());
			}
		}

		#region IUnityContainerOwner implementation
		/// <summary>
		/// Контейнер для данной оболочки
		/// </summary>
		public IUnityContainer UnityContainer { get; set; }
		#endregion

		protected virtual void UnityConfiguration()
		{
        }

		#region Dependency Properties
		/// <summary>
		/// Свойство для доступа к Сервису системных пользователей
		/// </summary>
		[Dependency]
		public PrincipalService PrincipalService { get; set; }
		#endregion
	}
}
