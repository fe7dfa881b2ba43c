using Microsoft.Practices.Unity;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Владелец имеющий унити контейнер
	/// </summary>
	public interface IUnityContainerOwner
	{
		/// <summary>
		/// Контейнер
		/// </summary>
		IUnityContainer UnityContainer { get; set; }
	}
}
