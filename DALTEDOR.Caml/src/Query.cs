/*
 * Turns a Query object into the inner CAML of a query. Query holds an optional Where expression
 * plus OrderBy and GroupBy field lists, and its ToString hands it to SimpleCamlBuilder. The
 * builder writes GroupBy, OrderBy and Where in that order and leaves out any part that is empty.
 */
using System.Collections.Generic;
using System.Text;

namespace DALTEDOR.Caml
{
    /// <summary>
    /// Ссылка на поле в OrderBy/GroupBy.
    /// </summary>
    public class FieldReference
    {
        public FieldReference()
        {
        }

        public FieldReference(string fieldInternalName)
        {
            FieldInternalName = fieldInternalName;
        }

        public string FieldInternalName { get; set; }

        /// <summary>
        /// Defaults to Ascending, the first enum value, when not set.
        /// </summary>
        public SortOrder SortOrder { get; set; }
    }

    /// <summary>
    /// Запрос: условие, сортировка, группировка. Recursive - запрос по всем папкам списка.
    /// </summary>
    public class Query
    {
        public Query()
        {
            OrderBy = new List<FieldReference>();
            GroupBy = new List<FieldReference>();
        }

        public IExpression Where { get; set; }

        public List<FieldReference> OrderBy { get; private set; }

        public List<FieldReference> GroupBy { get; private set; }

        public bool Recursive { get; set; }

        public override string ToString()
        {
            return new SimpleCamlBuilder().BuildCaml(this);
        }
    }

    /// <summary>
    /// Строит CAML запроса (содержимое элемента Query: GroupBy, OrderBy, Where - только заданные части).
    /// </summary>
    public class SimpleCamlBuilder
    {
        public string BuildCaml(Query query)
        {
            var sb = new StringBuilder();
            if (query.GroupBy.Count > 0)
                sb.Append("<GroupBy>").Append(BuildFieldReferences(query.GroupBy, false)).Append("</GroupBy>");
            if (query.OrderBy.Count > 0)
                sb.Append("<OrderBy>").Append(BuildFieldReferences(query.OrderBy, true)).Append("</OrderBy>");
            // A null Where, or one that renders empty such as a lone IncludeBetween filter,
            // produces no Where element.
            var where = query.Where != null ? query.Where.ToCaml() : string.Empty;
            if (where.Length > 0)
                sb.Append("<Where>").Append(where).Append("</Where>");
            return sb.ToString();
        }

        private static string BuildFieldReferences(IEnumerable<FieldReference> references, bool withSortOrder)
        {
            var sb = new StringBuilder();
            foreach (var reference in references)
            {
                sb.Append("<FieldRef Name=\"").Append(Expression.Escape(reference.FieldInternalName)).Append("\"");
                // Only descending order gets an attribute, and only inside OrderBy; GroupBy
                // references never carry one. SortOrder.Desc has the same value and matches too,
                // so a Title reference with Descending gives <FieldRef Name="Title"
                // Ascending="FALSE" />.
                if (withSortOrder && reference.SortOrder == SortOrder.Descending)
                    sb.Append(" Ascending=\"FALSE\"");
                sb.Append(" />");
            }
            return sb.ToString();
        }
    }
}
