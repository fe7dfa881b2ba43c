/*
 * Reads and writes the items of one SharePoint list, found by its title, as entities of type T.
 * Query objects are turned into CAML by SimpleCamlBuilder, or an SPQuery is passed in directly.
 * Each item that comes back becomes a new T with ID and ListItem set, and ListItemFieldMapper
 * fills its mapped properties. Writes go the other way: the mapper copies entity properties into
 * an item that is either added or fetched by ID, and then the item is saved. ListName and
 * ListItemFieldMapper must both be set before any method is called.
 */
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.Caml;
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.Repository.Repository
{
    /// <summary>
    /// Доступ к элементам списка ListName (по названию) как к сущностям T
    /// </summary>
    public class ListItemAccessor<T> where T : BaseEntity, new()
    {
        /// <summary>
        /// Название списка
        /// </summary>
        public string ListName { get; set; }

        /// <summary>
        /// Does the field-to-property conversion for both reads and writes; every entity method
        /// calls it, so it must not be null.
        /// </summary>
        public ListItemFieldMapper ListItemFieldMapper { get; set; }

        public SPList GetList(SPWeb web)
        {
            // The list is looked up by its display title, not by its URL.
            return web.Lists[ListName];
        }

        public T[] GetEntities(Query query, SPWeb web)
        {
            // A row limit of 0 means SPQuery returns every matching item.
            return GetEntities(query, web, 0);
        }

        /// <param name="rowLimit">Наибольшее число элементов (0 - все)</param>
        public T[] GetEntities(Query query, SPWeb web, int rowLimit)
        {
            // The row limit is cast to uint as SPQuery requires; 0 is passed through and means no
            // limit.
            var spQuery = new SPQuery { Query = new SimpleCamlBuilder().BuildCaml(query), RowLimit = (uint)rowLimit };
            // Scope=Recursive also returns items inside subfolders, but not the folder items
            // themselves.
            if (query.Recursive)
                spQuery.ViewAttributes = "Scope=\"Recursive\"";
            return GetEntities(spQuery, web);
        }

        public T[] GetEntities(IExpression where, SPWeb web)
        {
            return GetEntities(new Query { Where = where }, web, 0);
        }

        public T[] GetEntities(IExpression where, SPWeb web, bool recursive, int rowLimit)
        {
            return GetEntities(new Query { Where = where, Recursive = recursive }, web, rowLimit);
        }

        public T[] GetEntities(SPQuery query, SPWeb web)
        {
            // The items are turned into entities right away and returned as an array, so the
            // result no longer depends on the item collection.
            return GetList(web).GetItems(query).Cast<SPListItem>().Select(item => Create(web, item)).ToArray();
        }

        public T GetEntityById(int id, SPWeb web)
        {
            return Create(web, GetList(web).GetItemById(id));
        }

        /// <summary>
        /// Сущность из элемента списка
        /// </summary>
        public T Create(SPWeb web, SPListItem item)
        {
            // Every entity created here has its ID and source item set before the mapper runs, so
            // mapped properties can override neither.
            var entity = new T { ID = item.ID, ListItem = item };
            ListItemFieldMapper.MapToEntity(web, field => item[field], entity);
            return entity;
        }

        /// <summary>
        /// Сущность из свойств события: значения AfterProperties, а полей, которых там нет, - из элемента (если он есть)
        /// </summary>
        public T Create(SPWeb web, SPItemEventProperties properties)
        {
            var item = properties.ListItem;
            var entity = new T { ListItem = item };
            // ID is left at its default when the event has no item yet, for example when
            // ListItemId is 0 while an item is still being added.
            if (properties.ListItemId > 0)
                entity.ID = properties.ListItemId;
            // A field takes its value from AfterProperties when that is non-null; otherwise it
            // comes from the existing item, or is null when there is no item.
            ListItemFieldMapper.MapToEntity(web, field => properties.AfterProperties[field] ?? (item != null ? item[field] : null), entity);
            return entity;
        }

        public void Add(T entity, SPWeb web)
        {
            var item = GetList(web).AddItem();
            ListItemFieldMapper.MapToListItem(entity, item);
            // The new item only gets its ID once Update has saved it, so ID is read after the
            // save.
            item.Update();
            entity.ID = item.ID;
            entity.ListItem = item;
        }

        /// <param name="updateVersion">false - без новой версии и без смены автора изменений (SystemUpdate)</param>
        public void Update(T entity, SPWeb web, bool updateVersion)
        {
            // The stored item is fetched again by ID, so changes made through entity.ListItem
            // itself are not what gets written.
            var item = GetList(web).GetItemById(entity.ID);
            ListItemFieldMapper.MapToListItem(entity, item);
            if (updateVersion)
                item.Update();
            else
                item.SystemUpdate(false);
            entity.ListItem = item;
        }

        public void Delete(T entity, SPWeb web)
        {
            GetList(web).GetItemById(entity.ID).Delete();
        }

        public void DeleteRange(IEnumerable<T> entities, SPWeb web)
        {
            // The sequence is copied first, so deleting items cannot change a lazily evaluated
            // sequence that is still being enumerated.
            foreach (var entity in entities.ToList())
                Delete(entity, web);
        }
    }
}
