/*
 * Dispatches an object to a handler chosen by its runtime type; the Func forms return null when no
 * type matches, and a null object never matches.
 */
using System;

namespace Utils {
	public static class MatchingExtensions {
		public static object Match<T1, T2>(this object self, Func<T1, object> a1, Func<T2, object> a2) {
			if (self is T1 t1) {
				return a1(t1);
			}

			if (self is T2 t2) {
				return a2(t2);
			}

			return null;
		}

		/// <summary>
		/// Unlike the Func form, both actions run when the object has both types, for example when
		/// T1 is a class and T2 an interface it implements.
		/// </summary>
		public static void Match<T1, T2>(this object self, Action<T1> a1, Action<T2> a2) {
			if (self is T1 t1) {
				a1(t1);
			}

			if (self is T2 t2) {
				a2(t2);
			}
		}

		public static object Match<T1>(this object self, Func<T1, object> a1) {
			if (self is T1 t1) {
				return a1(t1);
			}

			return null;
		}

		public static void Match<T1>(this object self, Action<T1> a1) {
			if (self is T1 t1) {
				a1(t1);
			}
		}
	}
}
