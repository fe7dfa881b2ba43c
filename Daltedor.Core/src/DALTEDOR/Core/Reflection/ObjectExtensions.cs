/*
 * Renders any object as text for logs and error details, such as ConvertToDictionary's
 * duplicate-key message and LogProperties. A null object gives the text null.
 */
#region

using System.ComponentModel;
using System.Text;

#endregion

namespace DALTEDOR.Core.Reflection
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Возвращает строку со значениями всех свойств объекта ("Имя = значение" на строку).
        /// </summary>
        public static string DumpProperties(this object obj)
        {
            if (obj == null)
                return "null";

            var sb = new StringBuilder(obj.GetType().FullName);
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(obj))
            {
                // A null property value appends nothing and leaves "Name = " on its line; other
                // values are written using their ToString.
                sb.Append("\n").Append(property.Name).Append(" = ").Append(property.GetValue(obj));
            }
            return sb.ToString();
        }
    }
}
