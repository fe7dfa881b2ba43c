/*
 * Typed SharePoint list repositories built on ListItemAccessor<T>, plus non-generic interfaces so
 * that a factory can return a repository for an SPList without knowing its entity type.
 * BaseEntityRepository<T> forwards reads, creation, adds, updates and deletes to its
 * ListItemAccessor. BaseRepository<T> sets up that accessor for a list title with Title mapped.
 */
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.Caml;
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.Repository.Repository
{
    /// <summary>
    /// Репозиторий, не зависящий от типа сущности (выбирается фабрикой по списку)
    /// </summary>
    public interface IBaseEntityRepository
    {
        /// <summary>
        /// Returned as BaseEntity so that callers can handle items from any list through one
        /// interface.
        /// </summary>
        BaseEntity Create(SPWeb web, SPListItem item);

        BaseEntity Create(SPWeb web, SPItemEventProperties properties);
    }

    /// <summary>
    /// Фабрика репозиториев модуля: репозиторий для списка
    /// </summary>
    public interface IRepositoryFactory
    {
        /// <summary>
        /// Maps a list to the repository that handles it.
        /// </summary>
        IBaseEntityRepository GetRepository(SPList list);
    }

    /// <summary>
    /// Репозиторий сущностей T списка ListItemAccessor.ListName
    /// </summary>
    public class BaseEntityRepository<T> : IBaseEntityRepository where T : BaseEntity, new()
    {
        /// <summary>
        /// Every method dereferences this accessor. BaseRepository assigns it in its constructor;
        /// other subclasses must assign it before any call.
        /// </summary>
        public ListItemAccessor<T> ListItemAccessor { get; set; }

        public SPList GetList(SPWeb web)
        {
            return ListItemAccessor.GetList(web);
        }

        /// <param name="recursive">true - и элементы во вложенных папках</param>
        public T[] GetAllEntities(SPWeb web, bool recursive)
        {
            // Only Recursive is set, so the query has no filter and returns every item. With
            // false, items inside folders are left out.
            return ListItemAccessor.GetEntities(new Query { Recursive = recursive }, web);
        }

        public T GetEntityById(SPWeb web, int id)
        {
            return ListItemAccessor.GetEntityById(id, web);
        }

        public T[] GetEntitiesByIds(SPWeb web, int[] ids)
        {
            // An empty array returns at once without querying. A null array throws here.
            if (ids.Length == 0)
                return new T[0];
            // Each id becomes its own Eq filter, and the filters are joined by OR. For ids {3, 7},
            // the query matches ID = 3 or ID = 7. Recursive makes sure items in folders are found
            // as well.
            var where = new ComplexExpression(Operator.Or, ids.Select(id => (IExpression)new Filter(FilterType.Eq, "ID", id, FilterValueType.Integer)).ToArray());
            return ListItemAccessor.GetEntities(new Query { Where = where, Recursive = true }, web);
        }

        /// <summary>
        /// Сущность элемента, для которого вызвано событие (прочитанная из списка)
        /// </summary>
        public T GetEntity(SPWeb web, SPItemEventProperties properties)
        {
            // The entity is reloaded from the list by properties.ListItemId, so it holds the
            // stored values of the item.
            return ListItemAccessor.GetEntityById(properties.ListItemId, web);
        }

        public T Create(SPWeb web, SPListItem item)
        {
            return ListItemAccessor.Create(web, item);
        }

        public T Create(SPWeb web, SPItemEventProperties properties)
        {
            return ListItemAccessor.Create(web, properties);
        }

        /// <summary>
        /// Explicit implementations widen the typed result to BaseEntity for IBaseEntityRepository.
        /// </summary>
        BaseEntity IBaseEntityRepository.Create(SPWeb web, SPListItem item)
        {
            return Create(web, item);
        }

        BaseEntity IBaseEntityRepository.Create(SPWeb web, SPItemEventProperties properties)
        {
            return Create(web, properties);
        }

        public void Add(T entity, SPWeb web)
        {
            ListItemAccessor.Add(entity, web);
        }

        public void AddBatch(T[] entities, SPWeb web)
        {
            // Entities are added one at a time through the accessor. If one Add throws, the
            // earlier adds are not undone here.
            foreach (var entity in entities)
                ListItemAccessor.Add(entity, web);
        }

        /// <summary>
        /// updateVersion defaults to true and is passed straight to the accessor.
        /// </summary>
        public void Update(T entity, SPWeb web, bool updateVersion = true)
        {
            ListItemAccessor.Update(entity, web, updateVersion);
        }

        public void Delete(T entity, SPWeb web)
        {
            ListItemAccessor.Delete(entity, web);
        }

        public void DeleteRange(IEnumerable<T> entities, SPWeb web)
        {
            ListItemAccessor.DeleteRange(entities, web);
        }
    }

    /// <summary>
    /// Репозиторий списка с заданным названием: поле Title сопоставлено, остальные добавляются через ListItemAccessor.ListItemFieldMapper.AddMapping
    /// </summary>
    public class BaseRepository<T> : BaseEntityRepository<T> where T : BaseGenericListEntity, new()
    {
        public BaseRepository(string listTitle)
        {
            // ListName receives the title passed in, and the mapper starts with only Title mapped
            // to Title.
            ListItemAccessor = new ListItemAccessor<T>
            {
                ListName = listTitle,
                ListItemFieldMapper = new ListItemFieldMapper(new FieldToEntityPropertyMapping("Title", "Title"))
            };
        }
    }
}
