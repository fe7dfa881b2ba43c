using System;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Класс атрибута, указывающего на использование контейнера.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class UnityContainerAttribute : Attribute
	{
		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		/// <param name="unityContainerName">Имя контейнера</param>
		public UnityContainerAttribute(string unityContainerName)
		{
			Name = unityContainerName;
		}

		/// <summary>
		/// Имя регистрируемого контейнера
		/// </summary>
		public string Name { get; private set; }
	}
}
