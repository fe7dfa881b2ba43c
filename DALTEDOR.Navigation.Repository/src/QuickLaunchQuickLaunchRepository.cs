using System;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Caml;

namespace DALTEDOR.Navigation.Repository
{
    /// <summary>
    /// Репозиторий элементов панели быстрого доступа
    /// </summary>
    public class QuickLaunchQuickLaunchRepository : BaseEntityRepository<QuickLaunchQuickLaunchEntity>
    {
        /// <summary>
        /// Получение родительского элемента для указанного
        /// </summary>
        /// <param name="childEntity">Элемент, для которого необходимо получить родительский элемент</param>
        /// <returns>Родительский элемент</returns>
        public QuickLaunchQuickLaunchEntity GetParentEntity(SPWeb web, QuickLaunchQuickLaunchEntity childEntity)
        {
            Query query = new Query();
            Filter indentQluestion = new Filter(FilterType.Eq, "Indent", this.GetLowestIndent(web), FilterValueType.Number);
            Filter orderNumberFilter = new Filter(FilterType.Lt, "OrderNumber", childEntity.OrderNumber, FilterValueType.Number);
            FieldReference orderingField = new FieldReference("OrderNumber") { SortOrder = SortOrder.Descending };

            query.Where = indentQluestion * orderNumberFilter;
            query.OrderBy.Add(orderingField);

            var entities = this.ListItemAccessor.GetEntities(query, web);
            if (entities == null || entities.Length == 0)
            {
                orderNumberFilter.FilterType = FilterType.Gt;
                orderingField.SortOrder = SortOrder.Ascending;
                entities = this.ListItemAccessor.GetEntities(query, web);
            }

            return entities.FirstOrDefault();
        }

        /// <summary>
        /// Получение минимального значения Indent в списке
        /// </summary>
        /// <returns>Минимальное значение Indent в списке</returns>
        public double? GetLowestIndent(SPWeb web)
        {
            Query query = new Query();
            query.OrderBy.Add(new FieldReference("Indent") { SortOrder = SortOrder.Ascending });
            var entity = this.ListItemAccessor.GetEntities(query, web).FirstOrDefault();
            return entity != null ? (double?)entity.Indent : null;
        }

        /// <summary>
        /// Получение заголовка первого родительского элемента в списке
        /// </summary>
        /// <returns>Заголовок первого родительского элемента в списке</returns>
        public String GetFirstParentTitle(SPWeb web)
        {
            Query query = new Query();
            query.Where = new Filter(FilterType.Eq, "Indent", GetLowestIndent(web), FilterValueType.Number);
            query.OrderBy.Add(new FieldReference("OrderNumber") { SortOrder = SortOrder.Ascending });

            return this.ListItemAccessor.GetEntities(query, web).Select(e => e.Title).FirstOrDefault();
        }

        /// <summary>
        /// Получение заголовка последнего родительского элемента в списке
        /// </summary>
        /// <returns>Заголовок последнего родительского элемента в списке</returns>
        public String GetLastParentTitle(SPWeb web)
        {
            Query query = new Query();
            query.Where = new Filter(FilterType.Eq, "Indent", GetLowestIndent(web), FilterValueType.Number);
            query.OrderBy.Add(new FieldReference("OrderNumber") { SortOrder = SortOrder.Descending });

            return this.ListItemAccessor.GetEntities(query, web).Select(e => e.Title).FirstOrDefault();
        }

        /// <summary>
        /// Получение максимального значения номера сортировки в списке
        /// </summary>
        /// <returns>Максимальное значение номера сортировки в списке</returns>
        public double? GetMaxOrderNumber(SPWeb web)
        {
            Query query = new Query();
            query.OrderBy.Add(new FieldReference("OrderNumber") { SortOrder = SortOrder.Descending });
            var entity = this.ListItemAccessor.GetEntities(query, web).FirstOrDefault();
            return entity != null ? (double?)entity.OrderNumber : null;
        }

        public QuickLaunchQuickLaunchEntity GetByTitle(SPWeb web, string title)
        {
            Query query = new Query();
            query.Where = new Filter(FilterType.Eq, "Title", title, FilterValueType.Text);
            return this.ListItemAccessor.GetEntities(query, web).FirstOrDefault();
        }
    }
}
