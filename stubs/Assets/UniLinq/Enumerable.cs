// UniLinq stand-in: the LINQ operators the game calls, as the runtime's own.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UniLinq
{
	public static class Enumerable
	{
		public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate) => System.Linq.Enumerable.Where(source, predicate);

		public static IOrderedEnumerable<T> OrderByDescending<T, K>(this IEnumerable<T> source, Func<T, K> key) => System.Linq.Enumerable.OrderByDescending(source, key);

		public static IOrderedEnumerable<T> ThenBy<T, K>(this IOrderedEnumerable<T> source, Func<T, K> key) => System.Linq.Enumerable.ThenBy(source, key);

		public static List<T> ToList<T>(this IEnumerable<T> source) => System.Linq.Enumerable.ToList(source);

		public static bool Contains<T>(this IEnumerable<T> source, T value) => System.Linq.Enumerable.Contains(source, value);
	}
}
