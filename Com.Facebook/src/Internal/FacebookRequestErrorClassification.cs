/*
 * Exposes a Java error-classification object to C# through JNI. It offers constants for numeric
 * codes and JSON keys, a static way to get a default instance or build one from a JSON array, and
 * instance members that read three code maps, classify a code pair and fetch a recovery message.
 * Every member forwards to a Java method, which is found by name and signature in one static
 * JniPeerMembers table per bound class. Each call packs its arguments into a stack buffer, invokes
 * the method, then takes ownership of the returned local reference and wraps it as a managed
 * object, map or string. The nested Companion offers the same two factories as instance calls, and
 * WhenMappings binds a Java class but exposes no callable members.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Facebook.Internal {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']"
	[global::Android.Runtime.Register ("com/facebook/internal/FacebookRequestErrorClassification", DoNotGenerateAcw=true)]
	public sealed partial class FacebookRequestErrorClassification : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='EC_APP_NOT_INSTALLED']"
		[Register ("EC_APP_NOT_INSTALLED")]
		public const int EcAppNotInstalled = 412;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='EC_APP_TOO_MANY_CALLS']"
		[Register ("EC_APP_TOO_MANY_CALLS")]
		public const int EcAppTooManyCalls = 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='EC_INVALID_SESSION']"
		[Register ("EC_INVALID_SESSION")]
		public const int EcInvalidSession = 102;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='EC_INVALID_TOKEN']"
		[Register ("EC_INVALID_TOKEN")]
		public const int EcInvalidToken = 190;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='EC_RATE']"
		[Register ("EC_RATE")]
		public const int EcRate = 9;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='EC_SERVICE_UNAVAILABLE']"
		[Register ("EC_SERVICE_UNAVAILABLE")]
		public const int EcServiceUnavailable = 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='EC_TOO_MANY_USER_ACTION_CALLS']"
		[Register ("EC_TOO_MANY_USER_ACTION_CALLS")]
		public const int EcTooManyUserActionCalls = 341;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='EC_USER_TOO_MANY_CALLS']"
		[Register ("EC_USER_TOO_MANY_CALLS")]
		public const int EcUserTooManyCalls = 17;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='ESC_APP_INACTIVE']"
		[Register ("ESC_APP_INACTIVE")]
		public const int EscAppInactive = 493;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='ESC_APP_NOT_INSTALLED']"
		[Register ("ESC_APP_NOT_INSTALLED")]
		public const int EscAppNotInstalled = 458;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='KEY_LOGIN_RECOVERABLE']"
		[Register ("KEY_LOGIN_RECOVERABLE")]
		public const string KeyLoginRecoverable = "login_recoverable";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='KEY_NAME']"
		[Register ("KEY_NAME")]
		public const string KeyName = "name";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='KEY_OTHER']"
		[Register ("KEY_OTHER")]
		public const string KeyOther = "other";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='KEY_RECOVERY_MESSAGE']"
		[Register ("KEY_RECOVERY_MESSAGE")]
		public const string KeyRecoveryMessage = "recovery_message";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/field[@name='KEY_TRANSIENT']"
		[Register ("KEY_TRANSIENT")]
		public const string KeyTransient = "transient";

		/// <summary>
		/// Raw JNI handle of the bound Java class, read from the shared _members table. It is
		/// declared with new because it hides the class_ref of the base type, so each bound type
		/// reports its own class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE0051:Remove unused private members", Justification = "Field, property, and method rarely used.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Dont' change public API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Hands the base Java.Lang.Object this class's member table, so lookups made through
			// the base resolve against the bound Java class rather than java.lang.Object.
			get {
				return _members;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE0051:Remove unused private members", Justification = "Field, property, and method rarely used.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Dont' change public API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Java.Lang.Object compares ThresholdClass and ThresholdType with the runtime type to
			// choose how calls dispatch. This returns the same handle as class_ref, so the two
			// cannot drift apart.
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE0051:Remove unused private members", Justification = "Field, property, and method rarely used.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Dont' change public API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// Managed counterpart of ThresholdClass. Both come from _members, which pairs this C#
			// type with its Java class name.
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Wraps an existing Java reference instead of creating a Java object, so instances only
		/// come from JNI results such as the factories below. The transfer value tells the base how
		/// to treat the reference; the methods here pass TransferLocalRef, so the wrapper owns and
		/// releases the local reference JNI returned.
		/// </summary>
		internal FacebookRequestErrorClassification (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/method[@name='getDefaultErrorClassification' and count(parameter)=0]"
		public unsafe static global::Com.Facebook.Internal.FacebookRequestErrorClassification DefaultErrorClassification {
			[Register ("getDefaultErrorClassification", "()Lcom/facebook/internal/FacebookRequestErrorClassification;", "")]
			get {
				// The lookup key is the Java method name, a dot, and its JNI signature. A mismatch
				// with the Java class is not caught at build time and fails only when this getter
				// first runs.
				const string __id = "getDefaultErrorClassification.()Lcom/facebook/internal/FacebookRequestErrorClassification;";
				try {
					// This is a static call with no parameters, so null stands in for the argument
					// buffer.
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
					// TransferLocalRef makes the wrapper own the local reference, so no reference
					// leaks per call. The trailing ! only silences the nullable warning and checks
					// nothing, so a null Java result would still reach the caller as null.
					return global::Java.Lang.Object.GetObject<global::Com.Facebook.Internal.FacebookRequestErrorClassification> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/method[@name='getLoginRecoverableErrors' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IDictionary<global::Java.Lang.Integer, global::System.Collections.Generic.ICollection<global::Java.Lang.Integer>>? LoginRecoverableErrors {
			[Register ("getLoginRecoverableErrors", "()Ljava/util/Map;", "")]
			get {
				// The signature ()Ljava/util/Map; means no arguments and a raw Map result. The
				// element types come only from the C# declaration.
				const string __id = "getLoginRecoverableErrors.()Ljava/util/Map;";
				try {
					// A nonvirtual call runs exactly the method of the bound class on this
					// object's handle, with null for the empty argument list.
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					// Wraps the returned Java map as a dictionary keyed by Java integers, where
					// each value is a collection of Java integers. Ownership of the local
					// reference moves to the wrapper, and the nullable return type allows for a
					// null map.
					return global::Android.Runtime.JavaDictionary<global::Java.Lang.Integer, global::System.Collections.Generic.ICollection<global::Java.Lang.Integer>>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/method[@name='getOtherErrors' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IDictionary<global::Java.Lang.Integer, global::System.Collections.Generic.ICollection<global::Java.Lang.Integer>>? OtherErrors {
			[Register ("getOtherErrors", "()Ljava/util/Map;", "")]
			get {
				// Same shape as LoginRecoverableErrors, differing only in the Java getter named
				// here. A change to one map property likely belongs in all three.
				const string __id = "getOtherErrors.()Ljava/util/Map;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					// Wrapped exactly as in LoginRecoverableErrors, so callers get the same
					// integer-to-collection view for this map.
					return global::Android.Runtime.JavaDictionary<global::Java.Lang.Integer, global::System.Collections.Generic.ICollection<global::Java.Lang.Integer>>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/method[@name='getTransientErrors' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IDictionary<global::Java.Lang.Integer, global::System.Collections.Generic.ICollection<global::Java.Lang.Integer>>? TransientErrors {
			[Register ("getTransientErrors", "()Ljava/util/Map;", "")]
			get {
				// The third map getter, following the same call and wrapping steps as the two
				// above.
				const string __id = "getTransientErrors.()Ljava/util/Map;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JavaDictionary<global::Java.Lang.Integer, global::System.Collections.Generic.ICollection<global::Java.Lang.Integer>>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/method[@name='classify' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='boolean']]"
		[Register ("classify", "(IIZ)Lcom/facebook/FacebookRequestError$Category;", "")]
		public unsafe global::Com.Facebook.FacebookRequestError.Category? Classify (int errorCode, int errorSubCode, bool isTransient)
		{
			const string __id = "classify.(IIZ)Lcom/facebook/FacebookRequestError$Category;";
			// The stackalloc buffer needs the unsafe modifier on the method. It lives only for
			// this call, so no heap memory is allocated for arguments.
			var __args = stackalloc JniArgumentValue [3];
			// Slots must follow the signature order: errorCode first, then errorSubCode. Swapping
			// them would classify the subcode as if it were the code, with no error raised.
			__args [0] = new JniArgumentValue (errorCode);
			__args [1] = new JniArgumentValue (errorSubCode);
			// The C# bool becomes the JNI boolean that matches Z in the third slot.
			__args [2] = new JniArgumentValue (isTransient);
			try {
				// An instance call on this object's handle, passing the three packed arguments.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				// The returned Category is wrapped as a managed peer, and a null Java result comes
				// back as null, which the nullable return type allows.
				return global::Java.Lang.Object.GetObject<global::Com.Facebook.FacebookRequestError.Category> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/method[@name='createFromJSON' and count(parameter)=1 and parameter[1][@type='org.json.JSONArray']]"
		[Register ("createFromJSON", "(Lorg/json/JSONArray;)Lcom/facebook/internal/FacebookRequestErrorClassification;", "")]
		public unsafe static global::Com.Facebook.Internal.FacebookRequestErrorClassification? CreateFromJSON (global::Org.Json.JSONArray? jsonArray)
		{
			// This static factory takes an org.json.JSONArray and returns a new wrapper, or null
			// if the Java side yields none.
			const string __id = "createFromJSON.(Lorg/json/JSONArray;)Lcom/facebook/internal/FacebookRequestErrorClassification;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				// A null jsonArray is sent as a zero handle, which Java sees as null. Otherwise
				// the handle of the existing Java array is passed, so the JSON is not serialized
				// again.
				__a [0] = new JniArgumentValue ((jsonArray == null) ? IntPtr.Zero : ((global::Java.Lang.Object) jsonArray).Handle);
				// A static call on the outer class, unlike the Companion version, which needs a
				// Companion instance.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __a);
				return global::Java.Lang.Object.GetObject<global::Com.Facebook.Internal.FacebookRequestErrorClassification> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the managed wrapper reachable until the Java call has returned, so its
				// handle cannot be released by collection while Java still reads it.
				GC.KeepAlive (jsonArray);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification']/method[@name='getRecoveryMessage' and count(parameter)=1 and parameter[1][@type='com.facebook.FacebookRequestError.Category']]"
		[Register ("getRecoveryMessage", "(Lcom/facebook/FacebookRequestError$Category;)Ljava/lang/String;", "")]
		public unsafe string? GetRecoveryMessage (global::Com.Facebook.FacebookRequestError.Category? category)
		{
			// Takes a Category object and returns a java.lang.String converted to a managed
			// string.
			const string __id = "getRecoveryMessage.(Lcom/facebook/FacebookRequestError$Category;)Ljava/lang/String;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				// A null category is passed to Java as a zero handle, so the Java method decides
				// what a missing category yields.
				__a [0] = new JniArgumentValue ((category == null) ? IntPtr.Zero : ((global::Java.Lang.Object) category).Handle);
				// An instance call on this object's handle with the single packed argument.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __a);
				// JNIEnv.GetString turns the Java string into a managed string and, because of
				// TransferLocalRef, frees the local reference. A zero handle becomes null, which
				// matches the nullable return.
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the category wrapper alive across the call for the same reason as
				// jsonArray in CreateFromJSON.
				GC.KeepAlive (category);
			}
		}

		/// <summary>
		/// One member table for the outer Java class, created during type initialization and shared
		/// by every instance. Every __id lookup in the outer class resolves through it, so the
		/// class name string must match the Java class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/facebook/internal/FacebookRequestErrorClassification", typeof (FacebookRequestErrorClassification));

		// Metadata.xml XPath class reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification.Companion']"
		[global::Android.Runtime.Register ("com/facebook/internal/FacebookRequestErrorClassification$Companion", DoNotGenerateAcw=true)]
		public sealed partial class Companion : global::Java.Lang.Object {
			/// <summary>
			/// Handle of the $Companion Java class. It is separate from the outer class handle
			/// because the nested type has its own _members table.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE0051:Remove unused private members", Justification = "Field, property, and method rarely used.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Dont' change public API")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					// Returns the Companion's own table, so base-class lookups on a Companion
					// resolve against $Companion and not the outer class.
					return _members;
				}
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE0051:Remove unused private members", Justification = "Field, property, and method rarely used.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Dont' change public API")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get {
					// Paired with class_ref above, it reports the $Companion class for dispatch
					// decisions.
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE0051:Remove unused private members", Justification = "Field, property, and method rarely used.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Dont' change public API")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get {
					// The managed type recorded in the Companion table, matching the nested type
					// passed to XAPeerMembers.
					return _members.ManagedPeerType;
				}
			}

			/// <summary>
			/// The constructor is internal, so code outside the assembly obtains a Companion only
			/// as a wrapper around an existing Java reference.
			/// </summary>
			internal Companion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification.Companion']/method[@name='getDefaultErrorClassification' and count(parameter)=0]"
			public unsafe global::Com.Facebook.Internal.FacebookRequestErrorClassification DefaultErrorClassification {
				[Register ("getDefaultErrorClassification", "()Lcom/facebook/internal/FacebookRequestErrorClassification;", "")]
				get {
					// Uses the same name and signature as the outer static getter, but resolves
					// against $Companion and is invoked on an instance, so the caller needs a
					// Companion object first.
					const string __id = "getDefaultErrorClassification.()Lcom/facebook/internal/FacebookRequestErrorClassification;";
					try {
						// A nonvirtual instance call on the Companion's handle, passing no
						// arguments.
						var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
						// The ! asserts non-null without checking, just as in the outer
						// DefaultErrorClassification.
						return global::Java.Lang.Object.GetObject<global::Com.Facebook.Internal.FacebookRequestErrorClassification> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
					} finally {
					}
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification.Companion']/method[@name='createFromJSON' and count(parameter)=1 and parameter[1][@type='org.json.JSONArray']]"
			[Register ("createFromJSON", "(Lorg/json/JSONArray;)Lcom/facebook/internal/FacebookRequestErrorClassification;", "")]
			public unsafe global::Com.Facebook.Internal.FacebookRequestErrorClassification? CreateFromJSON (global::Org.Json.JSONArray? jsonArray)
			{
				// Its key matches the outer CreateFromJSON. The difference is that the Companion's
				// table resolves it and the call needs an instance.
				const string __id = "createFromJSON.(Lorg/json/JSONArray;)Lcom/facebook/internal/FacebookRequestErrorClassification;";
				try {
					var __a = stackalloc JniArgumentValue [1];
					// A null array becomes a zero handle, which Java receives as null, as in the
					// outer factory.
					__a [0] = new JniArgumentValue ((jsonArray == null) ? IntPtr.Zero : ((global::Java.Lang.Object) jsonArray).Handle);
					// Dispatches on this Companion object rather than statically, which is the
					// only behavioral difference from the outer method.
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __a);
					return global::Java.Lang.Object.GetObject<global::Com.Facebook.Internal.FacebookRequestErrorClassification> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps jsonArray reachable until the Java call returns, so its handle stays
					// valid during the call.
					GC.KeepAlive (jsonArray);
				}
			}

			/// <summary>
			/// The Companion's own member table, keyed by the $Companion class name. Lookups here
			/// never consult the outer class table.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/facebook/internal/FacebookRequestErrorClassification$Companion", typeof (FacebookRequestErrorClassification.Companion));
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.facebook.internal']/class[@name='FacebookRequestErrorClassification.WhenMappings']"
		[global::Android.Runtime.Register ("com/facebook/internal/FacebookRequestErrorClassification$WhenMappings", DoNotGenerateAcw=true)]
		public sealed partial class WhenMappings : global::Java.Lang.Object {
			/// <summary>
			/// Handle of the $WhenMappings Java class. Besides the peer plumbing and constructor,
			/// this nested type binds no fields or methods.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE0051:Remove unused private members", Justification = "Field, property, and method rarely used.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Dont' change public API")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					// Gives the base type the WhenMappings table, so any lookup through the base
					// resolves against $WhenMappings.
					return _members;
				}
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE0051:Remove unused private members", Justification = "Field, property, and method rarely used.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Dont' change public API")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get {
					// The same handle as class_ref, used by the base type for dispatch decisions.
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE0051:Remove unused private members", Justification = "Field, property, and method rarely used.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Dont' change public API")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get {
					// The managed type recorded for $WhenMappings in its table.
					return _members.ManagedPeerType;
				}
			}

			/// <summary>
			/// Internal, so a WhenMappings wrapper exists only around a Java reference obtained
			/// elsewhere.
			/// </summary>
			internal WhenMappings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Member table for $WhenMappings, created during type initialization. With no bound
			/// methods, it only supplies the class handle and type used above.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/facebook/internal/FacebookRequestErrorClassification$WhenMappings", typeof (FacebookRequestErrorClassification.WhenMappings));
		}
	}
}
