using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.Service
{
	/// <summary>
	/// Сервис для очистки (удаления) данных в файлах манифеста и системных данных.
	/// </summary>
	/// <remarks>Это Compact манифесты.</remarks>
	public  class BaseExportManifestDataClearService : BaseExportManifestMetadataClearService
	{
		protected override void ProcessOneManifest(XElement rootElement)
		{
			CheckHelper.CheckNull(rootElement, "rootElement");

			//// Удаление файлов спиcков ///
			var fileElementsToClear = rootElement.Elements().Where(
				el => el.Attribute("ObjectType").Value == "SPFile"
			);
			RemoveDataFileElementList(fileElementsToClear);

			//// Удаление ListItem ///
			var listItemElementsToClear = rootElement.Elements().Where(
				el => el.Attribute("ObjectType").Value == "SPListItem"
			);
			listItemElementsToClear.Remove();
		}

		/// <summary>
		/// Удаление данных файлов из списка элементов манифеста
		/// </summary>
		/// <param name="fileElementList">Список файлов</param>
		/// <remarks>Удаляет файлы списков и папки библиотек .</remarks>
		protected virtual void RemoveDataFileElementList(IEnumerable<XElement> fileElementList)
		{
			CheckHelper.CheckNull(fileElementList, "fileElementList");

			var fileElementListToDelete = new List<XElement>();
			foreach (var fileElement in fileElementList)
			{
				var itemElement = fileElement.Elements().Single();
				if (itemElement.Elements().Where(el => el.Name.LocalName == "Properties").Count() == 1)
				{
					fileElementListToDelete.Add(fileElement);
				}
			}

			fileElementListToDelete.Remove();
		}
	}
}
