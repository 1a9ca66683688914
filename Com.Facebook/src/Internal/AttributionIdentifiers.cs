/*
 * Exposes a Java attribution-identifiers class to C#. Each member forwards to a Java field,
 * constructor or method through the shared _members table, which finds members by name and JNI
 * signature. Callers usually get an instance from GetAttributionIdentifiers(context), in either
 * its static form or the Companion's instance form. They then read the advertiser id, installer
 * package, attribution id or tracking-limited flag, and each of these calls the matching Java
 * getter on that object. CachedIdentifiers reads and writes a static Java field of the same type.
 * Object references returned from Java arrive as local references, and ownership passes to the
 * wrapper or string conversion that receives them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Facebook.Internal
{
	[Register("com/facebook/internal/AttributionIdentifiers", DoNotGenerateAcw = true)]
	public sealed class AttributionIdentifiers : Java.Lang.Object
	{
		[Register("ATTRIBUTION_ID_CONTENT_PROVIDER")]
		public const string AttributionIdContentProvider = "com.facebook.katana.provider.AttributionIdProvider";

		/// <summary>
		/// Lookup key for the static field: the field name, a dot, then its JNI type descriptor.
		/// Every method key below uses the same name.signature form.
		/// </summary>
		const string CachedIdentifiersFieldId = "cachedIdentifiers.Lcom/facebook/internal/AttributionIdentifiers;";

		[Register("cachedIdentifiers")]
		public static AttributionIdentifiers CachedIdentifiers
		{
			get
			{
				JniObjectReference fieldValue = _members.StaticFields.GetObjectValue(CachedIdentifiersFieldId);
				// TransferLocalRef lets GetObject take over and release the local reference
				// returned by the field read, so no explicit delete is needed. A null field gives
				// a zero handle and so a null result.
				return Java.Lang.Object.GetObject<AttributionIdentifiers>(fieldValue.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set
			{
				// A fresh local reference gives SetValue a JNI handle to store. It is deleted in
				// finally, so it does not leak even if SetValue throws.
				IntPtr valueHandle = JNIEnv.ToLocalJniHandle(value);
				try
				{
					// The wrapper here only carries the handle. The local reference itself is
					// released by the DeleteLocalRef below.
					_members.StaticFields.SetValue(CachedIdentifiersFieldId, new JniObjectReference(valueHandle, JniObjectReferenceType.Invalid));
				}
				finally
				{
					JNIEnv.DeleteLocalRef(valueHandle);
				}
			}
		}

		/// <summary>
		/// Raw handle of the Java class object that _members resolved from the class name.
		/// </summary>
		internal static IntPtr class_ref
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override JniPeerMembers JniPeerMembers
		{
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, tells the Java.Lang.Object base which Java class and
		/// managed type these member lookups belong to.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Type ThresholdType
		{
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object. The transfer argument states
		/// whether this wrapper takes ownership of javaReference.
		/// </summary>
		internal AttributionIdentifiers(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		[Register(".ctor", "()V", "")]
		public unsafe AttributionIdentifiers() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already attached to this wrapper, so no
			// second one is created.
			if (Handle != IntPtr.Zero)
				return;

			const string constructorSignature = "()V";
			// The Java object is allocated first and bound to this wrapper by SetHandle. Only then
			// does FinishCreateInstance run its ()V constructor on that bound instance.
			JniObjectReference instance = _members.InstanceMethods.StartCreateInstance(constructorSignature, GetType(), null);
			SetHandle(instance.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance(constructorSignature, this, null);
		}

		public unsafe string AndroidAdvertiserId
		{
			[Register("getAndroidAdvertiserId", "()Ljava/lang/String;", "")]
			get
			{
				// Non-virtual call to the Java getter. GetString turns the returned local
				// reference into a C# string, releases the reference, and yields null when Java
				// returns null.
				JniObjectReference result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getAndroidAdvertiserId.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString(result.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe string AndroidInstallerPackage
		{
			[Register("getAndroidInstallerPackage", "()Ljava/lang/String;", "")]
			get
			{
				// Same call-and-convert pattern as AndroidAdvertiserId, against
				// getAndroidInstallerPackage.
				JniObjectReference result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getAndroidInstallerPackage.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString(result.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe string AttributionId
		{
			[Register("getAttributionId", "()Ljava/lang/String;", "")]
			get
			{
				// Same pattern again, against getAttributionId.
				JniObjectReference result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getAttributionId.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString(result.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe bool IsTrackingLimited
		{
			[Register("isTrackingLimited", "()Z", "")]
			get
			{
				// The result is a primitive boolean, so there is no reference to release.
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod("isTrackingLimited.()Z", this, null);
			}
		}

		[Register("getAttributionIdentifiers", "(Landroid/content/Context;)Lcom/facebook/internal/AttributionIdentifiers;", "")]
		public static unsafe AttributionIdentifiers GetAttributionIdentifiers(Android.Content.Context context)
		{
			try
			{
				JniArgumentValue* args = stackalloc JniArgumentValue[1];
				// A null context is sent to Java as a zero handle instead of failing here.
				args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				// Static call on the Java class. GetObject adopts the returned local reference and
				// wraps it, or returns null for a null result.
				JniObjectReference result = _members.StaticMethods.InvokeObjectMethod("getAttributionIdentifiers.(Landroid/content/Context;)Lcom/facebook/internal/AttributionIdentifiers;", args);
				return Java.Lang.Object.GetObject<AttributionIdentifiers>(result.Handle, JniHandleOwnership.TransferLocalRef);
			}
			finally
			{
				// Keeps context reachable until the Java call returns, so its handle stays valid
				// while Java uses it.
				GC.KeepAlive(context);
			}
		}

		[Obsolete("While this member is 'public', Google considers it internal API and reserves the right to modify or delete it in the future. Use at your own risk.", DiagnosticId = "XAOBS001")]
		[Register("isTrackingLimited", "(Landroid/content/Context;)Z", "")]
		public static unsafe bool InvokeIsTrackingLimited(Android.Content.Context context)
		{
			try
			{
				JniArgumentValue* args = stackalloc JniArgumentValue[1];
				args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				return _members.StaticMethods.InvokeBooleanMethod("isTrackingLimited.(Landroid/content/Context;)Z", args);
			}
			finally
			{
				GC.KeepAlive(context);
			}
		}

		/// <summary>
		/// Lookup table shared by every member of the outer class, built from its Java class name
		/// and this managed type.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers("com/facebook/internal/AttributionIdentifiers", typeof(AttributionIdentifiers));

		/// <summary>
		/// Wraps the Java nested Companion class. It has no public constructor, so instances come
		/// from Java through the internal handle constructor, and its methods are instance calls
		/// that mirror the outer static ones.
		/// </summary>
		[Register("com/facebook/internal/AttributionIdentifiers$Companion", DoNotGenerateAcw = true)]
		public sealed class Companion : Java.Lang.Object
		{
			internal static IntPtr class_ref
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}

			internal Companion(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			[Register("getAttributionIdentifiers", "(Landroid/content/Context;)Lcom/facebook/internal/AttributionIdentifiers;", "")]
			public unsafe AttributionIdentifiers GetAttributionIdentifiers(Android.Content.Context context)
			{
				try
				{
					JniArgumentValue* args = stackalloc JniArgumentValue[1];
					args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
					// Called non-virtually on this Companion object, with the same argument and
					// result handling as the static GetAttributionIdentifiers.
					JniObjectReference result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getAttributionIdentifiers.(Landroid/content/Context;)Lcom/facebook/internal/AttributionIdentifiers;", this, args);
					return Java.Lang.Object.GetObject<AttributionIdentifiers>(result.Handle, JniHandleOwnership.TransferLocalRef);
				}
				finally
				{
					GC.KeepAlive(context);
				}
			}

			[Obsolete("While this member is 'public', Google considers it internal API and reserves the right to modify or delete it in the future. Use at your own risk.", DiagnosticId = "XAOBS001")]
			[Register("isTrackingLimited", "(Landroid/content/Context;)Z", "")]
			public unsafe bool IsTrackingLimited(Android.Content.Context context)
			{
				try
				{
					JniArgumentValue* args = stackalloc JniArgumentValue[1];
					args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
					return _members.InstanceMethods.InvokeNonvirtualBooleanMethod("isTrackingLimited.(Landroid/content/Context;)Z", this, args);
				}
				finally
				{
					GC.KeepAlive(context);
				}
			}

			/// <summary>
			/// Separate table keyed by the $Companion Java name, so lookups from this nested class
			/// do not resolve against the outer class.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers("com/facebook/internal/AttributionIdentifiers$Companion", typeof(AttributionIdentifiers.Companion));
		}
	}
}
