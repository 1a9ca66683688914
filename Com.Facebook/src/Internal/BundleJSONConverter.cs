/*
 * Gives C# access to a Java converter between Android Bundles and JSON objects, plus its nested
 * Setter callback interface. ConvertToBundle and ConvertToJSON are static Java calls that pass in
 * one wrapped object and wrap the object returned. Instance reads the Java singleton field.
 * ISetter is the C# face of the Setter interface. When Java hands over a Setter, ISetterInvoker
 * forwards SetOnBundle and SetOnJSON to it. When C# implements ISetter, the Register attributes
 * point Java at the Get…Handler methods, whose cached delegates route incoming calls through the
 * n_ methods into the managed implementation.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Facebook.Internal
{
	[Register("com/facebook/internal/BundleJSONConverter", DoNotGenerateAcw = true)]
	public sealed class BundleJSONConverter : Java.Lang.Object
	{
		[Register("INSTANCE")]
		public static BundleJSONConverter Instance
		{
			get
			{
				// Each read fetches the static field again and wraps the returned local reference.
				// The wrapper is not cached on the C# side.
				JniObjectReference fieldValue = _members.StaticFields.GetObjectValue("INSTANCE.Lcom/facebook/internal/BundleJSONConverter;");
				return Java.Lang.Object.GetObject<BundleJSONConverter>(fieldValue.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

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

		internal BundleJSONConverter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		[Register("convertToBundle", "(Lorg/json/JSONObject;)Landroid/os/Bundle;", "")]
		public static unsafe Android.OS.Bundle ConvertToBundle(Org.Json.JSONObject jsonObject)
		{
			try
			{
				JniArgumentValue* args = stackalloc JniArgumentValue[1];
				// A null JSON object is sent as a zero handle, and the Java method decides how to
				// treat it.
				args[0] = new JniArgumentValue(jsonObject == null ? IntPtr.Zero : jsonObject.Handle);
				// Static Java call. GetObject adopts the returned local reference as a Bundle, or
				// yields null for a null result.
				JniObjectReference result = _members.StaticMethods.InvokeObjectMethod("convertToBundle.(Lorg/json/JSONObject;)Landroid/os/Bundle;", args);
				return Java.Lang.Object.GetObject<Android.OS.Bundle>(result.Handle, JniHandleOwnership.TransferLocalRef);
			}
			finally
			{
				// Keeps jsonObject reachable until Java has finished with its handle.
				GC.KeepAlive(jsonObject);
			}
		}

		[Register("convertToJSON", "(Landroid/os/Bundle;)Lorg/json/JSONObject;", "")]
		public static unsafe Org.Json.JSONObject ConvertToJSON(Android.OS.Bundle bundle)
		{
			try
			{
				JniArgumentValue* args = stackalloc JniArgumentValue[1];
				args[0] = new JniArgumentValue(bundle == null ? IntPtr.Zero : bundle.Handle);
				// Same call pattern in the opposite direction: Bundle in, JSON object out.
				JniObjectReference result = _members.StaticMethods.InvokeObjectMethod("convertToJSON.(Landroid/os/Bundle;)Lorg/json/JSONObject;", args);
				return Java.Lang.Object.GetObject<Org.Json.JSONObject>(result.Handle, JniHandleOwnership.TransferLocalRef);
			}
			finally
			{
				GC.KeepAlive(bundle);
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers("com/facebook/internal/BundleJSONConverter", typeof(BundleJSONConverter));

		/// <summary>
		/// Wraps a Java object that implements the Setter interface when it reaches C#. It is
		/// registered under the same Java name as the interface, so the runtime can choose it as
		/// the wrapper.
		/// </summary>
		[Register("com/facebook/internal/BundleJSONConverter$Setter", DoNotGenerateAcw = true)]
		internal class ISetterInvoker : Java.Lang.Object, BundleJSONConverter.ISetter, IJavaObject, IDisposable, IJavaPeerable
		{
			/// <summary>
			/// Marshalling delegates, one per interface method. Each is created on first request by
			/// its Get…Handler and reused after that.
			/// </summary>
			static Delegate cb_setOnBundle_SetOnBundle_Landroid_os_Bundle_Ljava_lang_String_Ljava_lang_Object__V;
			static Delegate cb_setOnJSON_SetOnJSON_Lorg_json_JSONObject_Ljava_lang_String_Ljava_lang_Object__V;

			/// <summary>
			/// Java interface class handle from this invoker's own lookup table.
			/// </summary>
			static IntPtr java_class_ref
			{
				get { return _members_com_facebook_internal_BundleJSONConverter_Setter.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members_com_facebook_internal_BundleJSONConverter_Setter; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass
			{
				get { return _members_com_facebook_internal_BundleJSONConverter_Setter.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members_com_facebook_internal_BundleJSONConverter_Setter.ManagedPeerType; }
			}

			/// <summary>
			/// Public so the runtime can build the wrapper around a Java handle. The transfer
			/// argument decides who owns that handle.
			/// </summary>
			public ISetterInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			static Delegate GetSetOnBundle_Landroid_os_Bundle_Ljava_lang_String_Ljava_lang_Object_Handler()
			{
				// Built only once. CreateDelegate wraps the n_ method so Java can call it with
				// five handles and no result.
				if (cb_setOnBundle_SetOnBundle_Landroid_os_Bundle_Ljava_lang_String_Ljava_lang_Object__V == null)
					cb_setOnBundle_SetOnBundle_Landroid_os_Bundle_Ljava_lang_String_Ljava_lang_Object__V = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLLL_V(n_SetOnBundle_Landroid_os_Bundle_Ljava_lang_String_Ljava_lang_Object_));
				return cb_setOnBundle_SetOnBundle_Landroid_os_Bundle_Ljava_lang_String_Ljava_lang_Object__V;
			}

			static void n_SetOnBundle_Landroid_os_Bundle_Ljava_lang_String_Ljava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_bundle, IntPtr native_key, IntPtr native_value)
			{
				// These handles belong to the Java caller's frame, so DoNotTransfer wraps them
				// without taking ownership. native__this resolves to the managed ISetter
				// implementation that receives the call.
				var setter = Java.Lang.Object.GetObject<BundleJSONConverter.ISetter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var bundle = Java.Lang.Object.GetObject<Android.OS.Bundle>(native_bundle, JniHandleOwnership.DoNotTransfer);
				// The Java key string is copied into a C# string. A null key stays null.
				string key = JNIEnv.GetString(native_key, JniHandleOwnership.DoNotTransfer);
				var value = Java.Lang.Object.GetObject<Java.Lang.Object>(native_value, JniHandleOwnership.DoNotTransfer);
				// Dispatches into the managed implementation with the wrapped bundle, key and
				// value.
				setter.SetOnBundle(bundle, key, value);
			}

			public unsafe void SetOnBundle(Android.OS.Bundle bundle, string key, Java.Lang.Object value)
			{
				// A new Java string is made for key. It is deleted in finally once the call ends,
				// whether or not the call throws.
				IntPtr keyHandle = JNIEnv.NewString(key);
				try
				{
					JniArgumentValue* args = stackalloc JniArgumentValue[3];
					// Null bundle or value is sent as a zero handle, in signature order: bundle,
					// key, value.
					args[0] = new JniArgumentValue(bundle == null ? IntPtr.Zero : bundle.Handle);
					args[1] = new JniArgumentValue(keyHandle);
					args[2] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
					// The abstract-method invoker is used because setOnBundle is an interface
					// method that Java resolves on the object's own class.
					_members_com_facebook_internal_BundleJSONConverter_Setter.InstanceMethods.InvokeAbstractVoidMethod("setOnBundle.(Landroid/os/Bundle;Ljava/lang/String;Ljava/lang/Object;)V", this, args);
				}
				finally
				{
					JNIEnv.DeleteLocalRef(keyHandle);
					// Keeps bundle and value reachable until Java has returned, so their handles
					// stay valid during the call.
					GC.KeepAlive(bundle);
					GC.KeepAlive(value);
				}
			}

			static Delegate GetSetOnJSON_Lorg_json_JSONObject_Ljava_lang_String_Ljava_lang_Object_Handler()
			{
				if (cb_setOnJSON_SetOnJSON_Lorg_json_JSONObject_Ljava_lang_String_Ljava_lang_Object__V == null)
					cb_setOnJSON_SetOnJSON_Lorg_json_JSONObject_Ljava_lang_String_Ljava_lang_Object__V = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLLL_V(n_SetOnJSON_Lorg_json_JSONObject_Ljava_lang_String_Ljava_lang_Object_));
				return cb_setOnJSON_SetOnJSON_Lorg_json_JSONObject_Ljava_lang_String_Ljava_lang_Object__V;
			}

			static void n_SetOnJSON_Lorg_json_JSONObject_Ljava_lang_String_Ljava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_json, IntPtr native_key, IntPtr native_value)
			{
				// Same inbound path as the bundle callback: every handle is borrowed with
				// DoNotTransfer, then passed to the managed SetOnJSON.
				var setter = Java.Lang.Object.GetObject<BundleJSONConverter.ISetter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var json = Java.Lang.Object.GetObject<Org.Json.JSONObject>(native_json, JniHandleOwnership.DoNotTransfer);
				string key = JNIEnv.GetString(native_key, JniHandleOwnership.DoNotTransfer);
				var value = Java.Lang.Object.GetObject<Java.Lang.Object>(native_value, JniHandleOwnership.DoNotTransfer);
				setter.SetOnJSON(json, key, value);
			}

			public unsafe void SetOnJSON(Org.Json.JSONObject json, string key, Java.Lang.Object value)
			{
				// Mirrors SetOnBundle, with a JSON object in place of the bundle. The key string
				// is made here and freed in finally.
				IntPtr keyHandle = JNIEnv.NewString(key);
				try
				{
					JniArgumentValue* args = stackalloc JniArgumentValue[3];
					args[0] = new JniArgumentValue(json == null ? IntPtr.Zero : json.Handle);
					args[1] = new JniArgumentValue(keyHandle);
					args[2] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
					_members_com_facebook_internal_BundleJSONConverter_Setter.InstanceMethods.InvokeAbstractVoidMethod("setOnJSON.(Lorg/json/JSONObject;Ljava/lang/String;Ljava/lang/Object;)V", this, args);
				}
				finally
				{
					JNIEnv.DeleteLocalRef(keyHandle);
					GC.KeepAlive(json);
					GC.KeepAlive(value);
				}
			}

			/// <summary>
			/// Keyed by the Setter interface's Java name, with the invoker as the managed type, so
			/// method lookups resolve against the interface.
			/// </summary>
			static readonly JniPeerMembers _members_com_facebook_internal_BundleJSONConverter_Setter = new XAPeerMembers("com/facebook/internal/BundleJSONConverter$Setter", typeof(BundleJSONConverter.ISetterInvoker));
		}

		/// <summary>
		/// The third Register argument names ISetterInvoker as the wrapper type for Java Setter
		/// objects that reach C#.
		/// </summary>
		[Register("com/facebook/internal/BundleJSONConverter$Setter", "", "Com.Facebook.Internal.BundleJSONConverter/ISetterInvoker")]
		public interface ISetter : IJavaObject, IDisposable, IJavaPeerable
		{
			/// <summary>
			/// The connector string names the handler method and its declaring type. The runtime
			/// uses it to get the delegate that carries Java's setOnBundle calls into a C#
			/// implementation.
			/// </summary>
			[Register("setOnBundle", "(Landroid/os/Bundle;Ljava/lang/String;Ljava/lang/Object;)V", "GetSetOnBundle_Landroid_os_Bundle_Ljava_lang_String_Ljava_lang_Object_Handler:Com.Facebook.Internal.BundleJSONConverter/ISetterInvoker, FacebookSdk.Binding.Android")]
			void SetOnBundle(Android.OS.Bundle bundle, string key, Java.Lang.Object value);

			/// <summary>
			/// Same connector arrangement for setOnJSON, pointing to its own handler getter.
			/// </summary>
			[Register("setOnJSON", "(Lorg/json/JSONObject;Ljava/lang/String;Ljava/lang/Object;)V", "GetSetOnJSON_Lorg_json_JSONObject_Ljava_lang_String_Ljava_lang_Object_Handler:Com.Facebook.Internal.BundleJSONConverter/ISetterInvoker, FacebookSdk.Binding.Android")]
			void SetOnJSON(Org.Json.JSONObject json, string key, Java.Lang.Object value);
		}
	}
}
