using Microsoft.Practices.Unity;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Класс, регистрирующий контейнер
	/// </summary>
	public class UnityContainerRegistration
	{
		/// <summary>
		/// Создать контейнер, если его нет, и присвоить его серверному объекту.
		/// </summary>
		/// <param name="name">Имя контейнера</param>
		/// <returns>Контейнер</returns>
		public IUnityContainer EnsureUnityContainer(string name)
		{
			IUnityContainer container = UnityLocator.GetUnityContainer(name);
			if (container == null)
			{
				container = CreateUnityContainer();
				// зарегистрировать контейнер
				UnityLocator.RegisterUnityContainer(container, name);
			}
			return container;
		}

		// Создание контейнер
		private IUnityContainer CreateUnityContainer()
		{

			IUnityContainer container = new UnityContainer();

			container.RegisterTypes(
				AllClasses.FromLoadedAssemblies(),
				overwriteExistingMappings: false
				);

			return container;
		}
	}
}
