/*
 * Returns new arrays with items appended, or with every occurrence of the given items removed.
 */
using System.Linq;

namespace Utils {
	public static class ArrayExtensions {
		public static T[] Add<T>(this T[] self, params T[] items) {
			return self.Concat(items).ToArray();
		}

		public static T[] Remove<T>(this T[] self, params T[] items) {
			return self.Where(it => !items.Contains(it)).ToArray();
		}
	}
}
