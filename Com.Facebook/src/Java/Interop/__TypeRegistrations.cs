/*
 * Registers four Java package prefixes with TypeManager, each paired with a function that turns a
 * Java class name in that package into a .NET Type. Each function builds its mapping array on its
 * first call and keeps it in a static field, then passes it to Lookup. Lookup asks TypeManager for
 * the matching managed type name and resolves it with Type.GetType.
 */
using System;

namespace Java.Interop {
	internal class __TypeRegistrations {
		public static void RegisterPackages ()
		{
			var __i = new[] {
				"com/facebook",
				"com/facebook/internal",
				"com/facebook/internal/logging/dumpsys",
				"com/facebook/share",
			};
			// The converters are matched to the package names above by index, so a new package
			// must go into both arrays at the same position.
			var __f = new Converter<string, Type>[] {
				lookup_com_facebook_package,
				lookup_com_facebook_internal_package,
				lookup_com_facebook_internal_logging_dumpsys_package,
				lookup_com_facebook_share_package,
			};
			TypeManager.RegisterPackages (__i, __f);
		}

		[System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage ("Trimming", "IL2057")]
		static Type Lookup (string[] mappings, string javaType)
		{
			// When no entry matches, t is null and null is returned without calling Type.GetType.
			// A matched name that Type.GetType cannot resolve also gives null.
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			return t == null ? null : Type.GetType (t);
		}

		static global::System.Type lookup_com_facebook_package (string klass)
		{
			// Each entry is a Java name, with $ before a nested class, then a colon, then a
			// managed type name, with / before a nested type.
			string[] mappings = package_com_facebook_mappings;
			// The array is created only while the field is null, so later lookups reuse the cached
			// copy.
			if (mappings == null)
				package_com_facebook_mappings = mappings = new string[] {
			"com/facebook/CallbackManager$ActivityResultParameters:Com.Facebook.ICallbackManager/ActivityResultParameters"
		, "com/facebook/CallbackManager$Factory:Com.Facebook.ICallbackManager/Factory"
				};
			return Lookup (mappings, klass);
		}

		static string[] package_com_facebook_mappings;
		static global::System.Type lookup_com_facebook_internal_package (string klass)
		{
			string[] mappings = package_com_facebook_internal_mappings;
			if (mappings == null)
				package_com_facebook_internal_mappings = mappings = new string[] {
			"com/facebook/internal/DialogFeature$DefaultImpls:Com.Facebook.Internal.IDialogFeature/DefaultImpls"
				};
			return Lookup (mappings, klass);
		}

		static string[] package_com_facebook_internal_mappings;
		static global::System.Type lookup_com_facebook_internal_logging_dumpsys_package (string klass)
		{
			string[] mappings = package_com_facebook_internal_logging_dumpsys_mappings;
			if (mappings == null)
				package_com_facebook_internal_logging_dumpsys_mappings = mappings = new string[] {
			"com/facebook/internal/logging/dumpsys/EndToEndDumper$Companion:Com.Facebook.Internal.Logging.Dumpsys.IEndToEndDumper/Companion"
				};
			return Lookup (mappings, klass);
		}

		static string[] package_com_facebook_internal_logging_dumpsys_mappings;
		static global::System.Type lookup_com_facebook_share_package (string klass)
		{
			string[] mappings = package_com_facebook_share_mappings;
			if (mappings == null)
				package_com_facebook_share_mappings = mappings = new string[] {
			"com/facebook/share/Sharer$Result:Com.Facebook.Share.ISharer/Result"
				};
			return Lookup (mappings, klass);
		}
		/// <summary>
		/// Stays null until lookup_com_facebook_share_package first runs.
		/// </summary>
		static string[] package_com_facebook_share_mappings;
	}
}
