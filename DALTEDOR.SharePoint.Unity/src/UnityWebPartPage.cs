using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using Microsoft.Practices.Unity;
using DALTEDOR.Logging;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Класс предоставляет унаследованным классам Microsoft SharePoint Unity Container
	/// </summary>
	public class UnityWebPartPage : WebPartPage, IUnityContainerOwner
	{
		/// <summary>
		/// Контейнер для данной оболочки
		/// </summary>
		public IUnityContainer UnityContainer { get; set; }

		/// <summary>
		/// Создает оболочку класса <see cref="Microsoft.SharePoint.WebPartPages.WebPartPage"/>.
		/// </summary>
		public UnityWebPartPage()
		{
			UnityConfiguration();
			UnityLocator.BuildUp(this);
		}

		/// <summary>
		/// Настройка контейнера
		/// </summary>
		protected virtual void UnityConfiguration() { }
	}
}
