/*
 * Wraps a Java object that implements the FacebookDialog interface so managed code can call it,
 * and routes calls from Java into managed implementations through the same class. Outbound calls
 * (CanShow, both RegisterCallback overloads and Show) pack their arguments into a stack array of
 * JNI values. They then dispatch by method name plus JNI descriptor through the shared
 * peer-members table. Inbound calls arrive at static n_ methods through a delegate that is built
 * on first request and reused. Each n_ method resolves the managed peers of the Java receiver and
 * arguments and forwards to the matching interface method.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Facebook {
	/// <summary>
	/// Binds this class to the Java type com/facebook/FacebookDialog; DoNotGenerateAcw stops a Java
	/// wrapper class from being produced, since the Java side already defines the type.
	/// </summary>
	[global::Android.Runtime.Register ("com/facebook/FacebookDialog", DoNotGenerateAcw=true)]
	internal class IFacebookDialogInvoker : global::Java.Lang.Object, global::Com.Facebook.IFacebookDialog {

		static IntPtr java_class_ref {
			get {
				return _members_com_facebook_FacebookDialog.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// The base class looks up method IDs through this table, so it must return the same static
		/// instance the invoke calls below use.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members_com_facebook_FacebookDialog; }
		}

		/// <summary>
		/// Both threshold members come from the same peer table, tying this wrapper to
		/// com/facebook/FacebookDialog and its managed peer type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members_com_facebook_FacebookDialog.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members_com_facebook_FacebookDialog.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer says whether the wrapper takes over the
		/// handle or leaves ownership with the caller.
		/// </summary>
		public IFacebookDialogInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Cache for the canShow marshaling delegate; null until the getter first runs, then reused
		/// for every later request.
		/// </summary>
		static Delegate? cb_canShow_CanShow_Ljava_lang_Object__Z;
#pragma warning disable 0169
		/// <summary>
		/// The cast to _JniMarshal_PPL_Z fixes the native shape (env pointer, receiver, one object
		/// reference, boolean result), and JNINativeWrapper wraps n_CanShow so it can serve as a
		/// native callback.
		/// </summary>
		static Delegate GetCanShow_Ljava_lang_Object_Handler ()
		{
			if (cb_canShow_CanShow_Ljava_lang_Object__Z == null)
				cb_canShow_CanShow_Ljava_lang_Object__Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_CanShow_Ljava_lang_Object_);
			return cb_canShow_CanShow_Ljava_lang_Object__Z;
		}

		/// <summary>
		/// Entry point from Java: handles are wrapped with DoNotTransfer because the references
		/// belong to the JNI frame of the call, so the wrappers must not delete them.
		/// </summary>
		static bool n_CanShow_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_content)
		{
			global::Com.Facebook.IFacebookDialog __this = global::Java.Lang.Object.GetObject<global::Com.Facebook.IFacebookDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.Object? content = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_content, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.CanShow (content);
			return __ret;
		}

		/// <summary>
		/// The trailing Z in the descriptor marks a boolean return, which
		/// InvokeAbstractBooleanMethod unpacks; dispatch is virtual, so the concrete Java class's
		/// override runs.
		/// </summary>
		public unsafe bool CanShow (global::Java.Lang.Object? content)
		{
			// A local reference is made for content and freed in finally, so repeated calls do not
			// pile up local references even when the Java method throws.
			var native_content = JNIEnv.ToLocalJniHandle (content);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_content);
				return _members_com_facebook_FacebookDialog.InstanceMethods.InvokeAbstractBooleanMethod ("canShow.(Ljava/lang/Object;)Z", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_content);
				// Keeps the managed wrapper reachable until the call returns, so a collection
				// cannot release its Java object mid-call.
				GC.KeepAlive (content);
			}
		}

		/// <summary>
		/// Each overload needs its own cache and native entry, because the two registerCallback
		/// forms differ only by the trailing I (int) in their descriptors.
		/// </summary>
		static Delegate? cb_registerCallback_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback__V;
#pragma warning disable 0169
		static Delegate GetRegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_Handler ()
		{
			if (cb_registerCallback_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback__V == null)
				cb_registerCallback_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback__V = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_);
			return cb_registerCallback_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback__V;
		}

		static void n_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_callbackManager, IntPtr native__callback)
		{
			global::Com.Facebook.IFacebookDialog __this = global::Java.Lang.Object.GetObject<global::Com.Facebook.IFacebookDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Facebook.ICallbackManager? callbackManager = global::Java.Lang.Object.GetObject<global::Com.Facebook.ICallbackManager> (native_callbackManager, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Facebook.IFacebookCallback? @callback = global::Java.Lang.Object.GetObject<global::Com.Facebook.IFacebookCallback> (native__callback, JniHandleOwnership.DoNotTransfer)!;
			__this.RegisterCallback (callbackManager, @callback);
		}

		public unsafe void RegisterCallback (global::Com.Facebook.ICallbackManager? callbackManager, global::Com.Facebook.IFacebookCallback? callback)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null argument is passed as IntPtr.Zero, which Java receives as null. A
				// non-null argument passes the wrapper's existing handle directly, so no local
				// reference is created and the finally block only needs KeepAlive.
				__args [0] = new JniArgumentValue ((callbackManager == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callbackManager).Handle);
				__args [1] = new JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members_com_facebook_FacebookDialog.InstanceMethods.InvokeAbstractVoidMethod ("registerCallback.(Lcom/facebook/CallbackManager;Lcom/facebook/FacebookCallback;)V", this, __args);
			} finally {
				GC.KeepAlive (callbackManager);
				GC.KeepAlive (callback);
			}
		}

		static Delegate? cb_registerCallback_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_I_V;
#pragma warning disable 0169
		static Delegate GetRegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_IHandler ()
		{
			if (cb_registerCallback_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_I_V == null)
				cb_registerCallback_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_I_V = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLI_V) n_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_I);
			return cb_registerCallback_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_I_V;
		}

		/// <summary>
		/// requestCode arrives as a plain int and is passed on unchanged; only the reference
		/// arguments need wrapping.
		/// </summary>
		static void n_RegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_I (IntPtr jnienv, IntPtr native__this, IntPtr native_callbackManager, IntPtr native__callback, int requestCode)
		{
			global::Com.Facebook.IFacebookDialog __this = global::Java.Lang.Object.GetObject<global::Com.Facebook.IFacebookDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Facebook.ICallbackManager? callbackManager = global::Java.Lang.Object.GetObject<global::Com.Facebook.ICallbackManager> (native_callbackManager, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Facebook.IFacebookCallback? @callback = global::Java.Lang.Object.GetObject<global::Com.Facebook.IFacebookCallback> (native__callback, JniHandleOwnership.DoNotTransfer)!;
			__this.RegisterCallback (callbackManager, @callback, requestCode);
		}

		public unsafe void RegisterCallback (global::Com.Facebook.ICallbackManager? callbackManager, global::Com.Facebook.IFacebookCallback? callback, int requestCode)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((callbackManager == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callbackManager).Handle);
				__args [1] = new JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				__args [2] = new JniArgumentValue (requestCode);
				_members_com_facebook_FacebookDialog.InstanceMethods.InvokeAbstractVoidMethod ("registerCallback.(Lcom/facebook/CallbackManager;Lcom/facebook/FacebookCallback;I)V", this, __args);
			} finally {
				GC.KeepAlive (callbackManager);
				GC.KeepAlive (callback);
			}
		}

		static Delegate? cb_show_Show_Ljava_lang_Object__V;
#pragma warning disable 0169
		static Delegate GetShow_Ljava_lang_Object_Handler ()
		{
			if (cb_show_Show_Ljava_lang_Object__V == null)
				cb_show_Show_Ljava_lang_Object__V = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Show_Ljava_lang_Object_);
			return cb_show_Show_Ljava_lang_Object__V;
		}

		static void n_Show_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_content)
		{
			global::Com.Facebook.IFacebookDialog __this = global::Java.Lang.Object.GetObject<global::Com.Facebook.IFacebookDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.Object? content = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_content, JniHandleOwnership.DoNotTransfer)!;
			__this.Show (content);
		}

		/// <summary>
		/// Follows the CanShow pattern of a local reference freed in finally, but the V in the
		/// descriptor means no value comes back.
		/// </summary>
		public unsafe void Show (global::Java.Lang.Object? content)
		{
			var native_content = JNIEnv.ToLocalJniHandle (content);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_content);
				_members_com_facebook_FacebookDialog.InstanceMethods.InvokeAbstractVoidMethod ("show.(Ljava/lang/Object;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_content);
				GC.KeepAlive (content);
			}
		}

		/// <summary>
		/// Peer-members table keyed by the JNI class name; it resolves the Java class and method
		/// IDs used by every invoke and by the overridden properties above.
		/// </summary>
		static readonly JniPeerMembers _members_com_facebook_FacebookDialog = new XAPeerMembers ("com/facebook/FacebookDialog", typeof (IFacebookDialogInvoker));
	}
}
