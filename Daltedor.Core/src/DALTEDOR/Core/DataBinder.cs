/*
 * Reads or writes the value at the end of a dotted path such as "Order.Lines[0].Price". The public
 * string entry points trim the expression and split it on '.'. The private array overloads then
 * walk the segments left to right: a segment containing '[' or '(' goes to the indexer helpers,
 * and any other segment goes to a TypeDescriptor property lookup. Setting reads every segment but
 * the last, then writes through the last one. A null reached part way stops the walk, so reads
 * return null and writes do nothing. The format overloads turn null or DBNull into an empty
 * string.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

#endregion

// ReSharper disable once CheckNamespace
namespace DALTEDOR.Core
{
    public static class DataBinder
    {
        /// <summary>
        /// Splitting on this happens before any bracket parsing, so a '.' inside an index key also
        /// splits the segment.
        /// </summary>
        private static readonly char[] expressionPartSeparator = new[] {'.'};
        /// <summary>
        /// Openers and closers are searched as independent sets, so either opener may pair with
        /// either closer.
        /// </summary>
        private static readonly char[] indexExprStartChars = new[] {'[', '('};
        private static readonly char[] indexExprEndChars = new[] {']', ')'};

        /// <summary>
        /// A null, empty or whitespace-only expression throws ArgumentNullException even when
        /// container is null. A null container returns null, but only after that check.
        /// </summary>
        public static object GetFinalPropertyValue(object container, string expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            expression = expression.Trim();
            if (expression.Length == 0)
            {
                throw new ArgumentNullException("expression");
            }
            if (container == null)
            {
                return null;
            }
            // For example, "Customer.Orders[2]" becomes the segments "Customer" and "Orders[2]".
            // An empty segment, as in "A..B", later reaches GetPropertyValue with an empty name
            // and throws.
            string[] expressionParts = expression.Split(expressionPartSeparator);
            return GetFinalPropertyValue(container, expressionParts);
        }

        public static void SetFinalPropertyValue(object container, string expression, object value)
        {
            CheckHelper.CheckNull(expression, "expression");
            expression = expression.Trim();
            if (expression.Length == 0)
            {
                throw new ArgumentNullException("expression");
            }
            if (container == null)
            {
                return;
            }
            string[] expressionParts = expression.Split(expressionPartSeparator);

            SetFinalPropertyValue(container, expressionParts, value);
        }

        /// <summary>
        /// Each segment before the last is read to reach the object that owns the final member, and
        /// only the last segment is written.
        /// </summary>
        private static void SetFinalPropertyValue(object container, string[] expressionParts, object value)
        {
            Debug.Assert(expressionParts != null && expressionParts.Length != 0, "invalid expressionParts parameter");

            object target = container;
            bool isIndexExpr;
            // If an intermediate read yields null, the loop condition ends the walk and nothing is
            // written, with no exception; for "A.B" with A null the call does nothing.
            for (int i = 0; i < expressionParts.Length && target != null; i++)
            {
                string expr = expressionParts[i];

                isIndexExpr = (expr.IndexOfAny(indexExprStartChars) >= 0);

                if (i != expressionParts.Length - 1)
                {
                    if (!isIndexExpr)
                    {
                        target = GetPropertyValue(target, expr);
                    }
                    else
                    {
                        target = GetIndexedPropertyValue(target, expr);
                    }
                }

                // isIndexExpr is recomputed per segment, so here it describes the last segment and
                // picks a plain property write or an indexer write.
                if (i != expressionParts.Length - 1) continue;
                if (!isIndexExpr)
                {
                    SetPropertyValue(target, expr, value);
                }
                else
                {
                    SetIndexedPropertyValue(target, expr, value);
                }
            }
        }

        /// <summary>
        /// Each segment's value replaces target, so the result is the last segment's value, or null
        /// as soon as any segment yields null.
        /// </summary>
        private static object GetFinalPropertyValue(object container, string[] expressionParts)
        {
            Debug.Assert(expressionParts != null && expressionParts.Length != 0, "invalid expressionParts parameter");

            object target = container;
            bool isIndexExpr;

            for (int i = 0; i < expressionParts.Length && target != null; i++)
            {
                string expr = expressionParts[i];

                isIndexExpr = (expr.IndexOfAny(indexExprStartChars) >= 0);

                if (!isIndexExpr)
                {
                    target = GetPropertyValue(target, expr);
                }
                else
                {
                    target = GetIndexedPropertyValue(target, expr);
                }
            }

            return target;
        }

        /// <summary>
        /// format goes to String.Format as a composite format, so it needs a placeholder such as
        /// "{0:N2}"; a bare "N2" would come back as literal text.
        /// </summary>
        public static string GetFinalPropertyValue(object container, string expression, string format)
        {
            object obj = GetFinalPropertyValue(container, expression);
            // DBNull is treated like null, so database values with no data render as an empty
            // string.
            if (obj == null || obj == DBNull.Value)
            {
                return string.Empty;
            }
            else if (String.IsNullOrEmpty(format))
            {
                return obj.ToString();
            }
            return String.Format(format, obj);
        }

        /// <summary>
        /// The lookup uses TypeDescriptor.GetProperties on the instance and matches the name
        /// ignoring case, so properties supplied by an ICustomTypeDescriptor are found as well as
        /// ordinary public ones. Here a null container throws, and an unknown name throws a general
        /// Exception naming the property and the container's type.
        /// </summary>
        public static object GetPropertyValue(object container, string propName)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (String.IsNullOrEmpty(propName))
            {
                throw new ArgumentNullException("propName");
            }

            object result = null;
            PropertyDescriptor propDescriptor = TypeDescriptor.GetProperties(container).Find(propName, true);
            if (propDescriptor != null)
            {
                result = propDescriptor.GetValue(container);
            }
            else
            {
                var message = $"Свойство {propName} не найдено в типе {container.GetType().FullName}";
                throw new Exception(message);
            }

            return result;
        }

        /// <summary>
        /// Uses the same case-insensitive TypeDescriptor lookup as GetPropertyValue and throws the
        /// same general Exception for an unknown name.
        /// </summary>
        public static void SetPropertyValue(object container, string propName, object value)
        {
            CheckHelper.CheckNull(container, "container");

            if (String.IsNullOrEmpty(propName))
            {
                throw new ArgumentNullException("propName");
            }

            PropertyDescriptor propDescriptor = TypeDescriptor.GetProperties(container).Find(propName, true);
            if (propDescriptor != null)
            {
                propDescriptor.SetValue(container, value);
            }
            else
            {
                var message = $"Свойство {propName} не найдено в типе {container.GetType().FullName}";
                throw new Exception(message);
            }
        }

        /// <summary>
        /// Applies the same null/DBNull and composite-format rules as the path-based format
        /// overload, but to a single property name.
        /// </summary>
        public static string GetPropertyValue(object container, string propName, string format)
        {
            object val = GetPropertyValue(container, propName);
            if (val == null || val == DBNull.Value)
            {
                return string.Empty;
            }
            return String.IsNullOrEmpty(format) ? val.ToString() : String.Format(format, val);
        }

        /// <summary>
        /// Evaluates one indexed segment such as "Items[2]", "Map['key']" or "[3]". Text before the
        /// opener names a property whose value gets indexed; with no such text, container itself is
        /// indexed. The bracket text becomes an int or string key. Arrays and IList take int keys
        /// directly, and everything else goes through a public Item indexer.
        /// </summary>
        public static object GetIndexedPropertyValue(object container, string expr)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (String.IsNullOrEmpty(expr))
            {
                throw new ArgumentNullException("expr");
            }


            object result = null;
            var isIndexNumber = false;

            // The closer is searched only after the opener. A missing opener, a missing closer or
            // an empty "[]" throws ArgumentException, and any text after the closer is ignored.
            int startIndex = expr.IndexOfAny(indexExprStartChars);
            int endIndex = expr.IndexOfAny(indexExprEndChars, startIndex + 1);
            if (startIndex < 0 || endIndex < 0 || endIndex == startIndex + 1)
            {
                throw new ArgumentException("Некорректное выражение индексатора: " + expr);
            }
            string propName = null;
            // ReSharper disable once RedundantAssignment
            object indexExprValue = null;

            // The key text is trimmed, so "Items[ 2 ]" yields "2".
            string indexExprStr = expr.Substring(startIndex + 1, endIndex - startIndex - 1).Trim();
            if (startIndex != 0) propName = expr.Substring(0, startIndex);

                // resove index
            if (indexExprStr.Length != 0)
                {
                    // A key wrapped in matching double or single quotes becomes the text inside
                    // them, so "['42']" is the string "42", not a number.
                    if (indexExprStr[0] == '"' && indexExprStr[indexExprStr.Length - 1] == '\"' ||
                        indexExprStr[0] == '\'' && indexExprStr[indexExprStr.Length - 1] == '\'')
                    {
                        // строковое значение индекса
                        indexExprValue = indexExprStr.Substring(1, indexExprStr.Length - 2);
                    }
                    else
                    {
                        // Only a key starting with a digit is tried as a number, parsed with the
                        // invariant culture. If that fails, as with "12a" or a value beyond Int32
                        // range, the raw text becomes a string key and isIndexNumber stays false.
                        if (char.IsDigit(indexExprStr[0]))
                        {
                            // int indexer
                            // ReSharper disable once CanBeReplacedWithTryCastAndCheckForNull
                            int index;
                            isIndexNumber = int.TryParse(indexExprStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out index);
                            if (isIndexNumber)
                            {
                                indexExprValue = index;
                            }
                            else
                            {
                                indexExprValue = indexExprStr;
                            }
                        }
                        else
                        {
                            // кажется это string
                            indexExprValue = indexExprStr;
                        }
                    }
                }

            // The key is still null only when the bracket text was whitespace, as in "Items[ ]",
            // which is rejected here.
            if (indexExprValue == null)
            {
                throw new ArgumentException("Некорректное выражение индексатора: " + expr);
            }

            // ищем контейнер индексатора
            object indexContainer = null;
            // A named prefix resolves through GetPropertyValue, so an unknown property throws
            // instead of yielding null.
            if (!string.IsNullOrEmpty(propName))
            {
                indexContainer = GetPropertyValue(container, propName);
            }
            else
            {
                indexContainer = container;
            }

            // If the object to index is null, the method returns null without indexing.
            if (indexContainer != null)
            {
                Array arr = indexContainer as Array;
                // Arrays and IList use this direct path only with numeric keys; a string key on
                // them falls through to the Item lookup below.
                if (arr != null && isIndexNumber)
                {
                    result = arr.GetValue((int)indexExprValue);
                }
                else if ((indexContainer is IList) && isIndexNumber)
                {
                    result = (indexContainer as IList)[(int)indexExprValue];
                }
                else
                {
                    // найти индексатор
                    PropertyInfo pi = indexContainer.GetType().GetProperty("Item", BindingFlags.Instance | BindingFlags.Public, null, null,
                        new[] {indexExprValue.GetType()}, null);
                    // The Item indexer is chosen by the key's runtime type, Int32 or String. If
                    // none is found, an ArgumentException names the type.
                    if (pi != null)
                    {
                        result = pi.GetValue(indexContainer, new[] {indexExprValue});
                    }
                    else
                    {
                        throw new ArgumentException("не удалост найти индексатор в типе: " + indexContainer.GetType().FullName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the expression and resolves the target exactly as GetIndexedPropertyValue does,
        /// then stores value through Array.SetValue, the IList setter or the Item indexer.
        /// </summary>
        public static void SetIndexedPropertyValue(object container, string expr, object value)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (String.IsNullOrEmpty(expr))
            {
                throw new ArgumentNullException("expr");
            }

            var isIndexNumber = false;

            int startIndex = expr.IndexOfAny(indexExprStartChars);
            int endIndex = expr.IndexOfAny(indexExprEndChars, startIndex + 1);
            if (startIndex < 0 || endIndex < 0 || endIndex == startIndex + 1)
            {
                throw new ArgumentException("Некорректное выражение индексатора: " + expr);
            }

            string propName = null;
            object indexExprValue = null;


            string indexExprStr = expr.Substring(startIndex + 1, endIndex - startIndex - 1).Trim();
            if (startIndex != 0) propName = expr.Substring(0, startIndex);

                // resove index
                if (indexExprStr.Length != 0)
                {
                    if (indexExprStr[0] == '"' && indexExprStr[indexExprStr.Length - 1] == '\"' ||
                        indexExprStr[0] == '\'' && indexExprStr[indexExprStr.Length - 1] == '\'')
                    {
                        indexExprValue = indexExprStr.Substring(1, indexExprStr.Length - 2);
                    }
                    else
                    {
                        if (char.IsDigit(indexExprStr[0]))
                        {
                            // int indexer
                            // ReSharper disable once CanBeReplacedWithTryCastAndCheckForNull
                            int index;
                            isIndexNumber = int.TryParse(indexExprStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out index);
                            if (isIndexNumber)
                            {
                                indexExprValue = index;
                            }
                            else
                            {
                                indexExprValue = indexExprStr;
                            }
                        }
                        else
                        {
                            // кажется это string
                            indexExprValue = indexExprStr;
                        }
                    }
                }

            if (indexExprValue == null)
            {
                throw new ArgumentException("Некорректное выражение индексатора: " + expr);
            }

            // ищем контейнер индексатора
            object indexContainer = null;
            if (!string.IsNullOrEmpty(propName))
            {
                indexContainer = GetPropertyValue(container, propName);
            }
            else
            {
                indexContainer = container;
            }

            // When the object to index is null, the write is skipped without an error.
            if (indexContainer != null)
            {
                Array arr = indexContainer as Array;
                if (arr != null && isIndexNumber)
                {
                    arr.SetValue(value, (int)indexExprValue);
                }
                else if ((indexContainer is IList) && isIndexNumber)
                {
                    (indexContainer as IList)[(int)indexExprValue] = value;
                }
                else
                {
                    // найти индексатор
                    PropertyInfo pi = indexContainer.GetType()
                        .GetProperty("Item", BindingFlags.Instance | BindingFlags.Public, null, null, new[] {indexExprValue.GetType()}, null);
                    if (pi != null)
                    {
                        pi.SetValue(indexContainer, value, new[] {indexExprValue});
                    }
                    else
                    {
                        throw new ArgumentException("не удалост найти индексатор в типе: " + indexContainer.GetType().FullName);
                    }
                }
            }
        }

        /// <summary>
        /// The second argument is used as the whole index expression, such as "Items[0]". The
        /// result gets the same null/DBNull and composite-format handling as the other format
        /// overloads.
        /// </summary>
        public static string GetIndexedPropertyValue(object container, string propName, string format)
        {
            object val = GetIndexedPropertyValue(container, propName);
            if (val == null || val == DBNull.Value)
            {
                return string.Empty;
            }
            return String.IsNullOrEmpty(format) ? val.ToString() : String.Format(format, val);
        }

        /// <summary>
        /// Treats DBNull the same as null, the same rule the format overloads use to return an
        /// empty string.
        /// </summary>
        internal static bool IsNull(object value)
        {
            return (value == null || Convert.IsDBNull(value));
        }
    }
}
