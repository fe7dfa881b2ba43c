/*
 * Reads metadata of enum members through reflection: DescriptionAttribute text, any attribute
 * type, lists of values, names and descriptions, and parsing by name or by description. Each
 * description helper funnels into the object-based GetDescription, which finds the member's field
 * by its name.
 */
using System;

#region

using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
#endregion

// ReSharper disable once CheckNamespace
namespace DALTEDOR.Core
{
	public static class EnumExtension
	{
		/// <summary>
		/// Returns null when the value has no named member, such as a flag combination or a cast
		/// number, and when the member has no DescriptionAttribute. A null value throws at GetType.
		/// </summary>
		public static string GetDescription(object value)
		{
            var type = value.GetType();
            var name = Enum.GetName(type, value);
            if (name != null)
            {
                var field = type.GetField(name);
                if (field != null)
                    if (Attribute.GetCustomAttribute(field,
                        typeof(DescriptionAttribute)) is DescriptionAttribute attr)
                    {
                        return attr.Description;
                    }
            }
            return null;
		}

		public static IEnumerable<Enum> GetEnumValues(Type type)
		{
			if (!type.IsEnum)
                throw new ApplicationException($"{type.FullName} не является перечислением");
			return Enum.GetValues(type).Cast<Enum>();
		}

		public static string GetDescription<T>(this T value) where T : struct
		{
			return GetDescription((object)value);
		}

		public static string GetDescription(this Enum value)
		{
			return GetDescription((object)value);
		}

		public static IEnumerable<T> GetEnumValues<T>()
		{
			var type = typeof(T);
			if (!type.IsEnum)
                throw new ApplicationException($"{type.FullName} не является перечислением");
			return Enum.GetValues(type).Cast<T>();
		}

		/// <summary>
		/// Single throws InvalidOperationException when no member matches or more than one does;
		/// matching ignores case under the current culture.
		/// </summary>
		public static T ParseEnumByDescription<T>(this string description) where T : struct
		{
			return GetEnumValues<T>().Single(e => string.Equals(GetDescription(e), description, StringComparison.CurrentCultureIgnoreCase));
		}

		public static string[] GetEnumNames<T>() where T : struct
		{
			return Enum.GetNames(typeof(T));
		}

		public static string[] GetEnumDescriptions<T>() where T : struct
		{
			return GetEnumValues<T>().Select(e => GetDescription(e)).ToArray();
		}

		/// <summary>
		/// Enum.Parse is case-sensitive here and also accepts numeric strings and comma-separated
		/// member lists.
		/// </summary>
		public static T ParseEnum<T>(this string name)
		{
			return (T)Enum.Parse(typeof(T), name);
		}

        public static TReturn GetAttributeValue<TReturn, TAttribute>(this Enum e, Func<TAttribute, TReturn> result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));
            TAttribute[] attribs = GetAttribs<TAttribute>(e);
            // A missing attribute yields default(TReturn), and only the first attribute found is
            // passed to the selector.
            return attribs.Length > 0 ? result(attribs[0]) : default(TReturn);
        }

        public static bool AttributeExist<TAttribute>(this Enum e)
        {
            var attribs = GetAttribs<TAttribute>(e);
            return attribs.Length != 0;
        }

        private static TAttribute[] GetAttribs<TAttribute>(this Enum e)
        {
            Type type = e.GetType();
            // The field is found by e.ToString(), so e must be a single named member for a field
            // to exist.
            FieldInfo fieldInfo = type.GetField(e.ToString());
            return fieldInfo.GetCustomAttributes(typeof(TAttribute), false) as TAttribute[];
        }
	}
}
