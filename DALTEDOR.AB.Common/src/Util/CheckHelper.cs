using System;

namespace DALTEDOR.AB.Common.Util
{
	/// <summary>
	/// Проверка данных
	/// </summary>
	public class CheckHelper
	{
		/// <summary>
		/// Проверка значения на null
		/// </summary>
		/// <param name="value">Значение для проверки</param>
		/// <param name="arg">Название данных для информации в исключении</param>
		/// <remarks>Производится проверка только ссылочных типов</remarks>
		public static void CheckNull(object value, string arg)
		{
			if (value == null)
			{
				throw new ArgumentNullException(arg);
			}
		}

		/// <summary>
		/// Проверка условия
		/// </summary>
		/// <param name="condition">Условие, которое должно выполняться</param>
		/// <param name="message">Сообщение исключения, если условие не выполнено</param>
		public static void CheckCondition(bool condition, string message)
		{
			if (!condition)
			{
				throw new ArgumentException(message);
			}
		}
	}
}
