/*
 * Models CAML conditions as a tree that renders itself to XML. Expression supplies the * and +
 * operators, which wrap two conditions in an And or Or ComplexExpression, and the XML escaping
 * shared with Filter and the query builder. ComplexExpression turns its children into nested
 * two-child And/Or elements, and MembershipFilter renders a Membership test on a user field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace DALTEDOR.Caml
{
    /// <summary>
    /// Условие запроса, отображаемое в CAML.
    /// </summary>
    public interface IExpression
    {
        string ToCaml();
    }

    /// <summary>
    /// Основа условий: a * b - И, a + b - ИЛИ.
    /// </summary>
    public abstract class Expression : IExpression
    {
        public abstract string ToCaml();

        /// <summary>
        /// a * b * c builds And(And(a, b), c), because each operator call creates a new node with
        /// two children.
        /// </summary>
        public static ComplexExpression operator *(Expression left, Expression right)
        {
            return new ComplexExpression(Operator.And, left, right);
        }

        public static ComplexExpression operator +(Expression left, Expression right)
        {
            return new ComplexExpression(Operator.Or, left, right);
        }

        /// <summary>
        /// SecurityElement.Escape replaces &amp;, &lt;, &gt;, quotes and apostrophes with XML
        /// entities, so field names and values cannot break the markup.
        /// </summary>
        internal static string Escape(string value)
        {
            return SecurityElement.Escape(value);
        }
    }

    /// <summary>
    /// Условия, объединённые оператором (CAML And/Or вкладываются попарно).
    /// </summary>
    public class ComplexExpression : Expression
    {
        public ComplexExpression()
        {
            Expressions = new List<IExpression>();
        }

        public ComplexExpression(Operator @operator, params IExpression[] expressions)
        {
            Operator = @operator;
            Expressions = new List<IExpression>(expressions);
        }

        public Operator Operator { get; set; }

        public List<IExpression> Expressions { get; private set; }

        public override string ToCaml()
        {
            // Children that render to an empty string, such as an IncludeBetween filter, are
            // dropped before combining.
            var parts = Expressions.Select(e => e.ToCaml()).Where(e => e.Length > 0).ToList();
            if (Operator == Operator.None || parts.Count == 0)
                return string.Concat(parts);

            // CAML And/Or take exactly two children, so the parts are nested from the right: for
            // A, B, C with And the loop yields <And>A<And>BC</And></And>. A single part is
            // returned without a wrapper.
            var result = parts[parts.Count - 1];
            for (int i = parts.Count - 2; i >= 0; i--)
                result = "<" + Operator + ">" + parts[i] + result + "</" + Operator + ">";
            return result;
        }
    }

    /// <summary>
    /// Принадлежность поля-пользователя группам (CAML Membership).
    /// </summary>
    public class MembershipFilter : Expression
    {
        public MembershipFilter(MembershipFilterType type, string fieldName)
        {
            Type = type;
            FieldName = fieldName;
        }

        public MembershipFilterType Type { get; private set; }

        public string FieldName { get; private set; }

        public override string ToCaml()
        {
            return "<Membership Type=\"" + Type + "\"><FieldRef Name=\"" + Escape(FieldName) + "\" /></Membership>";
        }
    }
}
