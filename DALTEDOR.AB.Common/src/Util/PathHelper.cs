using System;
using System.IO;
using System.Reflection;

namespace DALTEDOR.AB.Common.Util
{
	/// <summary>
	/// Хелпер манипуляций с путями
	/// </summary>
	public class PathHelper
	{
		#region Работа с разными путями папок

		/// <summary>
		/// Получить путь к исполняемой сборке консольного приложения
		/// </summary>
		/// <returns>Путь к исполняемой сборке консольного приложения (EXE-файлу)</returns>
		public static string GetConsoleExecutablePath()
		{
			return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
		}


		/// <summary>
		/// Нормализация имени файла или папки
		/// </summary>
		/// <param name="sourceName">Имя файла или папки</param>
		public static string NormalizeName(string sourceName)
		{
			CheckHelper.CheckNull(sourceName, "sourceName");

			//// Заменить backward slash на подчеркивание ///
			var result = sourceName.Replace('\\', '_');

            //// Заменить forward slash на подчеркивание ///
			result = result.Replace('/', '_');

			return result;
		}
		#endregion // Работа с разными путями папок

		#region Общая работа с папками и файлами


		/// <summary>
		/// Существует ли файл по указанному пути
		/// </summary>
		/// <param name="filePath">Путь к файлу</param>
		public static bool IsFileExist(string filePath)
		{
			CheckHelper.CheckNull(filePath, "filePath");

			return IsFileExist(filePath, true);
		}

		/// <summary>
		/// Существует ли файл по указанному пути
		/// </summary>
		/// <param name="filePath">Путь к файлу</param>
		/// <param name="isWaitPressAnyKey">Будет ли остановлено выполнение приложения если файл не найден</param>
		public static bool IsFileExist(string filePath, bool isWaitPressAnyKey)
		{
			CheckHelper.CheckNull(filePath, "filePath");

			bool isFileExist = true;

			if (!File.Exists(filePath))
			{
				isFileExist = false;

				Console.WriteLine(CommonTextConstants.MSG.MISSING.FILE_PATH, filePath);
				if (isWaitPressAnyKey)
				{
					ConsoleHelper.PressAnyKey();
				}
			}

			return isFileExist;
		}


		/// <summary>
		/// Существует ли каталог по указанному пути
		/// </summary>
		/// <param name="folderPath">Путь к каталогу</param>
		public static bool IsFolderExist(string folderPath)
		{
			CheckHelper.CheckNull(folderPath, "folderPath");

			return IsFolderExist(folderPath, true);
		}

		/// <summary>
		/// Существует ли каталог по указанному пути
		/// </summary>
		/// <param name="folderPath">Путь к каталогу</param>
		/// <param name="isWaitPressAnyKey">Будет ли остановлено выполнение приложения если каталог не найден</param>
		public static bool IsFolderExist(string folderPath, bool isWaitPressAnyKey)
		{
			CheckHelper.CheckNull(folderPath, "folderPath");

			bool isFolderExist = true;

			if (!Directory.Exists(folderPath))
			{
				isFolderExist = false;

				Console.WriteLine(CommonTextConstants.MSG.MISSING.FOLDER_PATH, folderPath);
				if (isWaitPressAnyKey)
				{
					ConsoleHelper.PressAnyKey();
				}
			}

			return isFolderExist;
		}

		#endregion // Общая работа с папками и файлами
	}
}
