using System;
using System.IO;

using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.Service
{
	/// <summary>
	/// Базовый сервис работы с папками.
	/// Создание, инициализация (очистка)
	/// </summary>
	public class BaseDirectoryService
	{
		#region Служебные методы

		/// <summary>
		/// Очистка папок
		/// </summary>
		/// <param name="folderName">Имя папки</param>
		public virtual void Clear(string folderName)
		{
			CheckHelper.CheckNull(folderName, "folderName");

			var rootFolderInfo = new DirectoryInfo(folderName);

			foreach (var fileInfo in rootFolderInfo.GetFiles())
			{
				fileInfo.Delete();
			}

			foreach (var subFolderInfo in rootFolderInfo.GetDirectories())
			{
				Clear(subFolderInfo.FullName);

				subFolderInfo.Delete();
			}
		}


		/// <summary>
		/// Попытка очистить папку
		/// </summary>
		public virtual bool TryClear(string folderPath)
		{
			CheckHelper.CheckNull(folderPath, "folderPath");

			Console.WriteLine("Clearing export folder ...");

			bool result = true;
			try
			{
				Clear(folderPath);
			}
			catch (Exception ex)
			{
				Console.WriteLine("Ошибка очистки каталога \"{0}\"!", folderPath);
				Console.WriteLine("Убедитесь, что файлы не открыты и имеется право доступа на их удаление.");
				Console.WriteLine("");
				Console.WriteLine(ex.ToString());
				result = false;
			}

			return result;
		}


		/// <summary>
		/// Очистить или создать каталог.
		/// </summary>
		/// <param name="folderPath">Путь к каталогу</param>
		/// <remarks>Если каталог по указанному пути существует, то он очищается.
		///  Если не существует - создается.</remarks>
		public virtual bool TryClearOrCreate(string folderPath)
		{
			CheckHelper.CheckNull(folderPath, "folderPath");

			bool result = true;

			if (Directory.Exists(folderPath))
			{
				result = TryClear(folderPath);
			}
			else
			{
				Console.WriteLine("Creating folder ...");

				try
				{
					Directory.CreateDirectory(folderPath);
				}
				catch (Exception ex)
				{
					Console.WriteLine("Ошибка создания каталога \"{0}\"!", folderPath);
					Console.WriteLine("Убедитесь, что имеется право доступа на выполнение данной операции.");
					Console.WriteLine("");
					Console.WriteLine(ex.ToString());
					result = false;
				}
			}

			return result;
		}

		#endregion // Служебные методы
	}
}
