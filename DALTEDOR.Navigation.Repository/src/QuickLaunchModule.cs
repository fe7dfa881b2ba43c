/*
 * Builds a quick launch repository on demand, wiring an item accessor whose field mapper links
 * five list fields to same-named entity properties and whose list name is what
 * NavigationRepositoryFactory matches list titles against.
 */
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Caml;

namespace DALTEDOR.Navigation.Repository
{ 
    /// <summary>
    /// Класс, уполномоченный создавать необходимые компоненты для работы с панелью быстрого доступа
    /// </summary>
    public class QuickLaunchModule
    {
        /// <summary>
        /// Репозиторий для панели быстрого доступа
        /// </summary>
        public QuickLaunchQuickLaunchRepository QuickLaunchRepository
        {
            get
            {
                // Nothing is cached: every read of this property returns a new repository,
                // accessor and mapper.
                var repository = new QuickLaunchQuickLaunchRepository();
                var accessor = new ListItemAccessor<QuickLaunchQuickLaunchEntity>();
                var map = new List<FieldToEntityPropertyMapping>();
                // Only the ID mapping passes true as its third argument.
                map.Add(new FieldToEntityPropertyMapping("ID", "ID", true));
                map.Add(new FieldToEntityPropertyMapping("Title", "Title", false));
                map.Add(new FieldToEntityPropertyMapping("LinkURL", "LinkURL", false));
                map.Add(new FieldToEntityPropertyMapping("Indent", "Indent", false));
                map.Add(new FieldToEntityPropertyMapping("OrderNumber", "OrderNumber", false));
                var mapper = new ListItemFieldMapper(map.ToArray());
                accessor.ListItemFieldMapper = mapper;
                // This name must equal the list's title exactly, or
                // NavigationRepositoryFactory.GetRepository throws.
                accessor.ListName = "Панель быстрого доступа";
                repository.ListItemAccessor = accessor;

                return repository;
            }
        }
    }
}
