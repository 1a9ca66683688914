using System;
using System.Collections.Generic;

namespace Utils {
	public static class EnumerableExtensions {
		/// <summary>
		/// Index of the first item that matches, or -1.
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> self, Func<T, bool> predicate) {
			var index = 0;
			foreach (var item in self) {
				if (predicate(item)) {
					return index;
				}
				index++;
			}
			return -1;
		}
	}
}
