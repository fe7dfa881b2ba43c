using Microsoft.SharePoint.WebControls;
using Microsoft.Practices.Unity;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Базовый класс конролла.
	/// </summary>
	public abstract class UnityBaseFieldControl : BaseFieldControl, IUnityContainerOwner
	{
		protected abstract void UnityConfiguration();

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		public UnityBaseFieldControl()
		{
			UnityConfiguration();
			UnityLocator.BuildUp(this);
		}

		/// <summary>
		/// Контейнер для данной оболочки
		/// </summary>
		public IUnityContainer UnityContainer { get; set; }
	}
}
