/*
 * Extends strings with MD5 hashing through the static Service, which must be assigned before the
 * first call.
 */
using Services;

namespace Misalio {
	public static class CryptographyExtension {
		public static ICryptographyService Service;

		public static string GetMD5(this string self) {
			AKUtils.Trace(self);
			return Service.GetMD5(self);
		}
	}
}
