using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Microsoft.Office.Server.Diagnostics;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Поиск контейнеров
	/// </summary>
	public static class UnityLocator
	{
		private static IDictionary<string, IUnityContainer> nameToUnityContainerDict = new Dictionary<string, IUnityContainer>();

		/// <summary>
		/// Получить контейнер по имени
		/// </summary>
		public static IUnityContainer GetUnityContainer(string name)
		{
			if (nameToUnityContainerDict.ContainsKey(name))
				return nameToUnityContainerDict[name];

			return null;
		}

		/// <summary>
		/// Найти контейнер объекта, присвоить его объекту и внедрить зависимости.
		/// </summary>
		/// <param name="unityContainerOwner">Объект</param>
		public static void BuildUp(IUnityContainerOwner unityContainerOwner)
		{
			IUnityContainer container = GetUnityContainer(unityContainerOwner);
			if (container != null)
			{
				unityContainerOwner.UnityContainer = container;
				container.BuildUp(unityContainerOwner.GetType(), unityContainerOwner);
			}
			else
				PortalLog.LogString("Контейнер Unity для объекта '{0}' не найден.", unityContainerOwner.GetType());
		}

		/// <summary>
		/// Регистрирует контейнер.
		/// </summary>
		/// <param name="container">Регистрируемый контейнер.</param>
		/// <param name="name">Имя регистрируемого контейнера.</param>
		public static void RegisterUnityContainer(IUnityContainer container, string name)
		{
			nameToUnityContainerDict[name] = container;
		}

		/// <summary>
		/// Попробуем получить контейнер.
		/// </summary>
		/// <param name="obj">объект</param>
		/// <return>Контейнер.</return>
		/// <exception cref="ApplicationException">Объект не содержит атрибута UnityContainerAttribute .</exception>
		public static IUnityContainer GetUnityContainer(object obj)
		{
			System.Attribute[] attrs = System.Attribute.GetCustomAttributes(obj.GetType());
			var attr = (UnityContainerAttribute)attrs.SingleOrDefault(x => x is UnityContainerAttribute);
			if (attr == null)
				throw new ApplicationException("Невозможно получить контейнер: у объекта отсутствует атрибут UnityContainerAttribute");
			return GetUnityContainer(attr.Name);
		}
	}
}
