using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.Service
{
	/// <summary>
	/// Сервис для очистки (удаления) метаданных в файлах манифеста и системных данных.
	/// </summary>
	public class BaseExportManifestMetadataClearService
	{
		#region Служебные методы

		/// <summary>
		/// Обработка данных папки компонента
		/// </summary>
		/// <param name="rootImportFolder">Корневая папка данных компонентов</param>
		public virtual void Process(
			string rootImportFolder
		)
		{
			CheckHelper.CheckNull(rootImportFolder, "rootImportFolder");

			var folderNameList = Directory.GetDirectories(rootImportFolder);
			Process(rootImportFolder, folderNameList.Select(f => Path.GetFileName(f)).ToArray());
		}


		/// <summary>
		/// Обработка данных папки компонента
		/// </summary>
		/// <param name="rootImportFolder">Корневая папка данных компонентов</param>
		/// <param name="folderNameList">Список подпапок корневой папки данных компонентов.
		/// Имя подпапки - имя компонента.</param>
		protected virtual void Process(
			string rootImportFolder,
			string[] folderNameList
		)
		{
			CheckHelper.CheckNull(rootImportFolder, "rootImportFolder");
			CheckHelper.CheckNull(folderNameList, "folderNameList");

			foreach (var folderName in folderNameList)
			{
				string componentFolderPath = Path.Combine(rootImportFolder, folderName);
				string manifestPath = Path.Combine(componentFolderPath, CommonFileNameConstants.MANIFEST_FILE_NAME);

				ProcessOneManifest(manifestPath);
				SetSchemaVersion(componentFolderPath);
			}
		}

		/// <summary>
		/// Установка версии схемы (SystemData.xml)
		/// </summary>
		/// <param name="importFolderPath">Папка компонента</param>
		protected virtual void SetSchemaVersion(string importFolderPath)
		{
			string systemDataPath = String.Empty;
			try
			{
				systemDataPath = Path.Combine(importFolderPath, CommonFileNameConstants.SYSTEM_DATA_FILE_NAME);
				string backupPath = systemDataPath + "-backup";

				XDocument systemDataDoc = XDocument.Load(systemDataPath);
				systemDataDoc.Save(backupPath);

				XElement schemaVersionElement =
					(
						from e
						in systemDataDoc.Root.Descendants()
						where e.Name.LocalName == "SchemaVersion" && e.NodeType == System.Xml.XmlNodeType.Element
						select e
					).Single();
				
				if ((string)schemaVersionElement.Attribute("Version") != "14.0.0.0")
					schemaVersionElement.SetAttributeValue("Version", "14.0.0.0");

				if ((string)schemaVersionElement.Attribute("Build") != "14.0.4762.1000")
					schemaVersionElement.SetAttributeValue("Build", "14.0.4762.1000");

				if ((string)schemaVersionElement.Attribute("DatabaseVersion") != "1430072")
					schemaVersionElement.SetAttributeValue("DatabaseVersion", "1430072");

				systemDataDoc.Save(systemDataPath);
			}
			catch
			{
				throw new ApplicationException(string.Format("Ошибка изменения версии схемы в файле {0}", systemDataPath));
			}
		}

		/// <summary>
		/// Обработка манифеста Compact
		/// </summary>
		/// <param name="rootImportFolderPath">Полный путь к папке манифеста</param>
		public virtual void ProcessOneManifestByFolderPath(string rootImportFolderPath)
		{
			CheckHelper.CheckNull(rootImportFolderPath, "rootImportFolderPath");

			var manifestPath = Path.Combine(rootImportFolderPath, CommonFileNameConstants.MANIFEST_FILE_NAME);
			ProcessOneManifest(manifestPath);
		}

		/// <summary>
		/// Обработка манифеста Compact
		/// </summary>
		/// <param name="manifestPath">Полный путь к файлу манифета</param>
		protected virtual void ProcessOneManifest(string manifestPath)
		{
			CheckHelper.CheckNull(manifestPath, "manifestPath");

			if (File.Exists(manifestPath))
			{
				Console.WriteLine("Loading file \"{0}\"...", manifestPath);
				var manifestDoc = XDocument.Load(manifestPath);

				string manifestFolderPath = Path.GetDirectoryName(manifestPath);
				Console.WriteLine(
					"[{0}] Saving as \"{1}\"...",
					DateTime.Now.ToString(CommonConstants.DATE_TIME_FULL_FORMAT_STRING),
					CommonFileNameConstants.MANIFEST_FILE_NAME + "-backup"
				);
				manifestDoc.Save(
					Path.Combine(manifestFolderPath, CommonFileNameConstants.MANIFEST_FILE_NAME + "-backup")
				);

				Console.WriteLine("Processing ...");
				ProcessOneManifest(manifestDoc.Root);

				Console.WriteLine("Saving ...");
				manifestDoc.Save(manifestPath);
			}
			else
			{
				Console.WriteLine("File \"{0}\" not found! ", manifestPath);
			}
		}


		/// <summary>
		/// Обработка данных корневого элемента манифеста Compact
		/// </summary>
		/// <param name="rootElement">Корневой элемент манифеста</param>
		protected virtual void ProcessOneManifest(XElement rootElement)
		{
			CheckHelper.CheckNull(rootElement, "rootElement");

			//// Удаление файлов списков ///
			var listElementsToClear = rootElement.Elements().Where(
				el => el.Attribute("ObjectType").Value == "SPList"
			);
			listElementsToClear.Remove();

			//// Удаление файлов библиотек ///
			var libraryElementsToClear = rootElement.Elements().Where(
				el => el.Attribute("ObjectType").Value == "SPDocumentLibrary"
			);
			libraryElementsToClear.Remove();

			//// Удаление файлов Web Parts ///
			var fileElementsToClear = rootElement.Elements().Where(
				el => el.Attribute("ObjectType").Value == "SPFile"
			);
			RemoveMetadataFileElementList(fileElementsToClear);
		}


		/// <summary>
		/// Удаление данных метаданных файлов из списка элементов манифеста
		/// </summary>
		/// <param name="fileElementList">Список файлов</param>
		/// <remarks>Удаляет файлы Web Parts .</remarks>
		protected virtual void RemoveMetadataFileElementList(IEnumerable<XElement> fileElementList)
		{
			CheckHelper.CheckNull(fileElementList, "fileElementList");

			var fileElementListToDelete = new List<XElement>();
			foreach (var fileElement in fileElementList)
			{
				var itemElement = fileElement.Elements().Single();
				if (itemElement.Elements().Where(el => el.Name.LocalName == "WebParts").Count() == 1)
				{
					fileElementListToDelete.Add(fileElement);
				}
			}

			fileElementListToDelete.Remove();
		}

		#endregion // Служебные методы
	}
}
