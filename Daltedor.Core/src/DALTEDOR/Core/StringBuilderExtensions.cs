/*
 * Chainable StringBuilder helpers that append a collection's items or an indent and return the
 * same builder.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

#endregion

namespace DALTEDOR.Core
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder AppendCollection<T>(this StringBuilder sb, IEnumerable<T> collection, Func<T, string> getStringRepresentationFunc,
            bool writeItemsOnSeparateLines = true)
        {
            foreach (T item in collection)
            {
                sb.Append(getStringRepresentationFunc(item));
                // With the default true, every item including the last is followed by a line
                // break; with false, items run together with no separator.
                if (writeItemsOnSeparateLines)
                    sb.AppendLine();
            }
            return sb;
        }

        /// <summary>
        /// Each level adds four spaces; a negative indent makes Enumerable.Repeat throw.
        /// </summary>
        public static StringBuilder AppendIndent(this StringBuilder sb, int indent)
        {
            foreach (string item in Enumerable.Repeat("    ", indent))
                sb.Append(item);
            return sb;
        }
    }
}
