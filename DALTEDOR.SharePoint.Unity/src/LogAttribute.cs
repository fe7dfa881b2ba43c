using Microsoft.Practices.Unity.InterceptionExtension;
using System;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Атрибут для вывода информации об объекте и его методах.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class LogAttribute : HandlerAttribute
	{
		/// <summary>
		/// Получить обработчик для перехвата.
		/// </summary>
		/// <param name="container">Контейнер.</param>
		/// <returns>Обработчик для перехвата.</returns>
		public override Microsoft.Practices.Unity.InterceptionExtension.ICallHandler CreateHandler(Microsoft.Practices.Unity.IUnityContainer container)
		{
			return new LogCallHandler();
		}
	}
}
