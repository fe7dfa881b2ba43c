using System;

#region

using System.Collections.Generic;
using System.Linq;
using DALTEDOR.Core.Reflection;

#endregion

// ReSharper disable once CheckNamespace

namespace DALTEDOR.Core
{
	public static class Extensions
	{
		/// <summary>
		/// Метод устарел, следует применять метод <see cref="As{TC}"/> 
		/// </summary>
		[Obsolete]
		public static TC CastTo<TC>(this object obj)
		{
			return (TC)obj;
		}
		public static TC As<TC>(this object obj)
		{
			return (TC)obj;
		}
	}


	public static class IEnumerableExtensions
	{
		public static IEnumerable<TSource> DistinctBy<TSource, TKey>
			(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			var seenKeys = new HashSet<TKey>();
			foreach (var element in source)
			{
				if (seenKeys.Add(keySelector(element)))
				{
					yield return element;
				}
			}
		}

		public static IEnumerable<TSource> ExceptBy<TSource, TKey>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TKey> keySelector)
		{
			var keys = new HashSet<TKey>(second.Select(keySelector));

			foreach (TSource element in first)
			{
				TKey key = keySelector(element);

				if (!keys.Contains(key))
				{
					yield return element;
					keys.Add(key);
				}
			}
		}

		public static IDictionary<K, List<V>> ToMultiDictionary<K, V, E>(this IEnumerable<E> items, Func<E, K> keySelector, Func<E, List<V>> valuesSelector)
		{
			return ToMultiDictionary<K, V>(items.SelectMany(e =>
			{
				var key = keySelector(e);
				return valuesSelector(e).Select(v => new KeyValuePair<K, V>(key, v));
			}));
		}

		public static IDictionary<K, List<V>> ToMultiDictionary<K, V, E>(this IEnumerable<E> items, Func<E, K> keySelector, Func<E, V> valueSelector)
		{
			return ToMultiDictionary<K, V>(items.Select(e => new KeyValuePair<K, V>(keySelector(e), valueSelector(e))));

		}
		public static IDictionary<K, List<V>> ToMultiDictionary<K, V>(this IEnumerable<V> items, Func<V, K> keySelector)
		{

			return ToMultiDictionary<K, V>(items.Select(e => new KeyValuePair<K, V>(keySelector(e), e)));

		}
		public static IDictionary<K, List<V>> ToMultiDictionary<K, V>(this IEnumerable<KeyValuePair<K, V>> items)
		{
			var res = new Dictionary<K, List<V>>();
			foreach (var keyvalue in items)
			{
				if (res.ContainsKey(keyvalue.Key))
					res[keyvalue.Key].Add(keyvalue.Value);
				else
					res[keyvalue.Key] = new List<V> { keyvalue.Value };
			}

			return res;
		}
		public static IDictionary<K, List<V>> ToMultiDictionary<K, V>(this IEnumerable<Pair<K, V>> items)
		{
			var res = new Dictionary<K, List<V>>();
			foreach (var keyvalue in items)
			{
				if (res.ContainsKey(keyvalue.FirstValue))
					res[keyvalue.FirstValue].Add(keyvalue.SecondValue);
				else
					res[keyvalue.FirstValue] = new List<V> { keyvalue.SecondValue };
			}

			return res;
		}

		/// <summary>
		/// Конвертирует последовательность кортежей в словарь.
		/// На данный момент поддержаны кортежи только до T2.
		/// Код должен быть обобщён для любых типов TTuple.
		/// </summary>
		/// <typeparam name="K">Тип ключа.</typeparam>
		/// <typeparam name="V">Тип значения.</typeparam>
		/// <param name="items">Последовательность кортежей.</param>
		/// <returns>Мульти словарь.</returns>
		public static IDictionary<K, List<V>> ToMultiDictionary<K, V>(this IEnumerable<Tuple<K, V>> items)
		{
			var res = new Dictionary<K, List<V>>();
			foreach (var keyvalue in items)
			{
				if (res.ContainsKey(keyvalue.Item1))
					res[keyvalue.Item1].Add(keyvalue.Item2);
				else
					res[keyvalue.Item1] = new List<V> { keyvalue.Item2 };
			}

			return res;
		}


		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				collection.Add(item);
			}
		}

#if !NET472_OR_GREATER
		// В .NET 4.7.2+ есть такой же Enumerable.ToHashSet: два метода дали бы неоднозначный вызов.
		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> items)
		{
			return new HashSet<T>(items);
		}

		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> items, IEqualityComparer<T> comparer)
		{
			return new HashSet<T>(items, comparer);
		}
#endif

		public static string ConcatWith<T>(this IEnumerable<T> items, string separator)
		{
			return string.Join(separator, items.Select(e => e.ToString()).ToArray());
		}

		public static string ConcatWith<T>(this IEnumerable<T> items, string separator, Func<T, string> stringValueSelector)
		{
			return string.Join(separator, items.Select(stringValueSelector).ToArray());
		}

		public static Pair<IEnumerable<T>, IEnumerable<T>> Split<T>(this IEnumerable<T> items, Predicate<T> predicate)
		{

			var left = new List<T>();
			var right = new List<T>();
			foreach (var item in items)
			{
				if (predicate(item))
					left.Add(item);
				else
					right.Add(item);
			}

			return new Pair<IEnumerable<T>, IEnumerable<T>> { FirstValue = left, SecondValue = right };
		}

		public static void Split<T>(this IEnumerable<T> items, Predicate<T> predicate, out List<T> matchesElements, out List<T> notMatchesElements)
		{
			var matches = new List<T>();
			var notMatches = new List<T>();
			foreach (var item in items)
			{
				if (predicate(item))
					matches.Add(item);
				else
					notMatches.Add(item);
			}
			matchesElements = matches;
			notMatchesElements = notMatches;
		}

		public static Dictionary<K, V> ConvertToDictionary<K, V>(this IEnumerable<V> items, Func<V, K> keySelector, string keyName = "")
		{
			var res = new Dictionary<K, V>();
			var groupRes = items.GroupBy(keySelector);
			foreach (var grouping in groupRes)
			{
				if (grouping.Count() == 1)
					res.Add(grouping.Key, grouping.First());
				else
				{
					string allItemsPropertiesValue = string.Empty;
					// соберем все свойства элементов кот. уже содержаться в IDictionary
					foreach (var item in grouping)
						allItemsPropertiesValue += "\n" + item.DumpProperties();

                    var message = $"Элемент с ключом {(keyName.IsNotNullOrEmpty() ? keyName + " = " : "")} '{grouping.Key}' уже добавлен.\n";
					var collisionDetails = "Свойства объектов с одинаковым ключом: " + allItemsPropertiesValue;
					var ex = new ApplicationException(message);
					ex.Data.Add("Объекты", collisionDetails);
					throw ex;
				}
			}

			return res;
		}

		public static T TakeAway<T>(this List<T> list, int index)
		{
			var item = list[index];
			list.RemoveAt(index);
			return item;
		}

		public static T TakeAway<T>(this List<T> list, T item)
		{
			var index = list.IndexOf(item);
			CheckHelper.CheckCondition(index > -1, "Указанный элемент не найден в списке. " + item);
			item = list[index];
			list.Remove(item);
			return item;
		}

		public static List<T> Sort<T>(this IEnumerable<T> items, IEnumerable<T[]> attachments, Comparison<T> comparsion = null)
		{
			var list = new List<T>(items);

			if (comparsion == null)
				list.Sort();
			else
				list.Sort(comparsion);

			foreach (var attachment in attachments)
			{
				CheckHelper.CheckCondition(attachment.Length > 1, "Количество присоединяемых элементов должно быть больше 0");
				var itemsToMove = attachment.Skip(1).Select(e => list.TakeAway(e)).ToArray();
				var index = list.IndexOf(attachment[0]);
				list.InsertRange(index + 1, itemsToMove);
			}

			return list;
		}

		public static IEnumerable<T> Attach<T>(this IEnumerable<T> items, params T[] itemsToAttach)
		{
			if (itemsToAttach == null || itemsToAttach.Length == 0)
				return items;
			if (items == null)
				return itemsToAttach;

			return items.Concat(itemsToAttach);
		}
	}
}
