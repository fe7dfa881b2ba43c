/*
 * Looks up items of this repository's SharePoint list through ListItemAccessor, using CAML queries
 * built from Query, Filter and FieldReference. Each method builds its own query and shares no
 * state with the others. Two methods sort by the Created field, newest first, and return the
 * Folder of the first item, or null when nothing matches; the second of them also skips items
 * whose Title equals the given name. The third method only checks whether any item has the given
 * Title.
 */
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class InternalDocumentsInternalDocumentsRepository : BaseEntityRepository<InternalDocumentsInternalDocumentsEntity>
    {
        /// <summary>
        /// Получить самую поновую папку
        /// </summary>
        /// <returns>Папка</returns>
        public SPFolder GetLastRootFolder(SPWeb web)
        {
            var query = new Query();
            query.OrderBy.Add(
                new FieldReference
                    {
                        FieldInternalName = "Created",
                        SortOrder = SortOrder.Desc
                    });

            var entity = ListItemAccessor.GetEntities(query, web).FirstOrDefault();
            return entity == null ? null : entity.ListItem.Folder;
        }

        /// <summary>
        /// Получить самую новую папку, кроме папки с указанным именем
        /// </summary>
        /// <param name="newFolderTitle">Имя папки</param>
        /// <returns>Папка</returns>
        public SPFolder GetPreviousRootFolder(SPWeb web, string newFolderTitle)
        {
            var query = new Query();
            query.OrderBy.Add(
                new FieldReference
                    {
                        FieldInternalName = "Created",
                        SortOrder = SortOrder.Desc
                    });

            // Neq on Title drops the named item, so with A created after B, passing "A" returns
            // B's folder, while a title no item has returns the newest one.
            query.Where = new Filter(FilterType.Neq, "Title", newFolderTitle, FilterValueType.Text);

            var entity = ListItemAccessor.GetEntities(query, web).FirstOrDefault();
            return entity == null ? null : entity.ListItem.Folder;
        }

        /// <summary>
        /// Проверка на наличие папки по названию
        /// </summary>
        /// <param name="web">Веб</param>
        /// <param name="folderTitle">Название папки</param>
        /// <returns>Существует ли</returns>
        public bool IsExistByTitle(SPWeb web, string folderTitle)
        {
            var query = new Query();
            query.Where = new Filter(FilterType.Eq, "Title", folderTitle, FilterValueType.Text);

            // The matching items are fetched only to be counted, so no match gives false.
            return ListItemAccessor.GetEntities(query, web).Length != 0;
        }
    }
}
