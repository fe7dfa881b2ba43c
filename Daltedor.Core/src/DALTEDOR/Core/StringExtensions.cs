/*
 * String helpers for joining URL parts, formatting, parsing enum names, truncating, and changing
 * the case of first letters. The per-word case methods split on single spaces and pass each piece
 * to the matching first-letter method. They then drop the final space they appended.
 */
#region

using System;
using System.Linq;
using System.Text;

#endregion

// ReSharper disable once CheckNamespace

namespace DALTEDOR.Core
{
    public static class StringExtensions
    {
        /// <summary>
        /// Joins with one slash where the parts meet: "a"+"b", "a/"+"b", "a"+"/b" and "a/"+"/b" all
        /// give "a/b". When both sides have slashes, every trailing slash of the first part is
        /// trimmed. A null part returns the other part unchanged.
        /// </summary>
        public static string MakeUrl(this string firstPart, string secondPart)
        {
            if (firstPart == null)
                return secondPart;

            if (secondPart == null)
                return firstPart;

            if (firstPart.EndsWith(@"/", StringComparison.OrdinalIgnoreCase))
            {
                if (secondPart.StartsWith(@"/", StringComparison.OrdinalIgnoreCase))
                {
                    //при объединении пути оказалось, что присуствует двойной слеш -- уберем домашние слеш из строки
                    firstPart = firstPart.TrimEnd('/');
                }
                return firstPart + secondPart;
            }
            if (secondPart.StartsWith(@"/", StringComparison.OrdinalIgnoreCase))
            {
                return firstPart + secondPart;
            }
            return firstPart + "/" + secondPart;
        }

        public static string FormatWith(this string formatString, params object[] obj) => string.Format(formatString, obj);

        public static T? TryParseEnumValue<T>(this string value) where T : struct
        {
            string[] values = Enum.GetNames(typeof(T));
            // Names are compared ordinally and case-sensitively, so "red" misses a member named
            // Red, and numeric strings return null instead of parsing.
            return values.Contains(value) ? (T?)Enum.Parse(typeof(T), value) : null;
        }

        public static string LimitStringLength(this string source, int limit)
        {
            // For example, "abcdef" with limit 3 gives "abc"; a string no longer than limit is
            // returned as is.
            if (source.Length > limit)
            {
                return source.Substring(0, limit);
            }
            return source;
        }

        public static string UppercaseFirstLetterEachWord(this string sourceString)
        {
            CheckHelper.CheckNull(sourceString, nameof(sourceString));

            var buffer = new StringBuilder();
            var words = sourceString.Split(' ');
            foreach (var word in words)
            {
                buffer.Append(UppercaseFirstLetter(word)).Append(' ');
            }

            // Removes the space appended after the last word. Consecutive spaces produce empty
            // words, so "ab  cd" becomes "Ab  Cd", and an empty input gives an empty string.
            return buffer.ToString(0, buffer.Length - 1);
        }

        public static string UppercaseFirstLetter(this string sourceString)
        {
            CheckHelper.CheckNull(sourceString, nameof(sourceString));
            if (string.IsNullOrEmpty(sourceString))
            {
                return string.Empty;
            }
            // Char.ToUpper uses the current culture and the rest of the string is untouched, so
            // "hELLO" becomes "HELLO".
            return Char.ToUpper(sourceString[0]) + sourceString.Substring(1);
        }

        public static string LowcaseFirstLetterEachWord(this string sourceString)
        {
            CheckHelper.CheckNull(sourceString, nameof(sourceString));

            var buffer = new StringBuilder();
            var words = sourceString.Split(' ');
            foreach (var word in words)
            {
                buffer.Append(LowcaseFirstLetter(word)).Append(' ');
            }

            return buffer.ToString(0, buffer.Length - 1);
        }

        public static string LowcaseFirstLetter(this string sourceString)
        {
            CheckHelper.CheckNull(sourceString, nameof(sourceString));
            if (string.IsNullOrEmpty(sourceString))
            {
                return string.Empty;
            }
            return Char.ToLower(sourceString[0]) + sourceString.Substring(1);
        }

        public static bool IsNullOrEmpty(this string str)
        {
            return String.IsNullOrEmpty(str);
        }

        public static bool IsNotNullOrEmpty(this string str)
        {
            return !String.IsNullOrEmpty(str);
        }
    }
}
