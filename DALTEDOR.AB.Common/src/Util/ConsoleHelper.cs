using System;

namespace DALTEDOR.AB.Common.Util
{
	/// <summary>
	/// Хелпер консольных функций
	/// </summary>
	public class ConsoleHelper
	{
		/// <summary>
		/// Вывод сообщения [Press any key ...]
		/// </summary>
		public static void PressAnyKey(bool isWriteTimeStamp)
		{
			if (isWriteTimeStamp)
			{
				Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			}

			Console.WriteLine();
			Console.WriteLine("Press any key ...");
			Console.ReadLine();
		}

		public static void PressAnyKey()
		{
			PressAnyKey(true);
		}
	}
}
