using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using Microsoft.Practices.Unity;
using DALTEDOR.Logging;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Класс описывает страницу в _LAYOUTS
	/// </summary>
	public class UnityLayoutsPageBase : LayoutsPageBase, IUnityContainerOwner
	{
		/// <summary>
		/// Контейнер для данной оболочки
		/// </summary>
		public IUnityContainer UnityContainer { get; set; }

		/// <summary>
		/// Создает оболочку класса <see cref="Microsoft.SharePoint.WebControls.LayoutsPageBase"/>.
		/// </summary>
		public UnityLayoutsPageBase()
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
