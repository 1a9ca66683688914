/*
 * Wraps a Java LoginStatusCallback so managed code can call its three methods, and routes calls
 * from Java into managed implementations. OnCompleted, OnError and OnFailure each have an outbound
 * method that invokes the Java method by name and JNI descriptor through the shared peer-members
 * table. Each also has an inbound n_ method, reached through a delegate cached on first request,
 * that resolves the managed peers and forwards the call.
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
	/// Binds to com/facebook/LoginStatusCallback without producing a Java wrapper class, since the
	/// Java side already defines the type.
	/// </summary>
	[global::Android.Runtime.Register ("com/facebook/LoginStatusCallback", DoNotGenerateAcw=true)]
	internal class ILoginStatusCallbackInvoker : global::Java.Lang.Object, global::Com.Facebook.ILoginStatusCallback {

		static IntPtr java_class_ref {
			get {
				return _members_com_facebook_LoginStatusCallback.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Must hand the base class the same static table the invoke calls use.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members_com_facebook_LoginStatusCallback; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members_com_facebook_LoginStatusCallback.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members_com_facebook_LoginStatusCallback.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether the wrapper owns the handle.
		/// </summary>
		public ILoginStatusCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		static Delegate? cb_onCompleted_OnCompleted_Lcom_facebook_AccessToken__V;
#pragma warning disable 0169
		/// <summary>
		/// Built once and reused; _JniMarshal_PPL_V means env pointer, receiver, one object
		/// reference and no result.
		/// </summary>
		static Delegate GetOnCompleted_Lcom_facebook_AccessToken_Handler ()
		{
			if (cb_onCompleted_OnCompleted_Lcom_facebook_AccessToken__V == null)
				cb_onCompleted_OnCompleted_Lcom_facebook_AccessToken__V = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnCompleted_Lcom_facebook_AccessToken_);
			return cb_onCompleted_OnCompleted_Lcom_facebook_AccessToken__V;
		}

		/// <summary>
		/// Uses DoNotTransfer because the incoming references belong to the caller's JNI frame, not
		/// to the new wrappers.
		/// </summary>
		static void n_OnCompleted_Lcom_facebook_AccessToken_ (IntPtr jnienv, IntPtr native__this, IntPtr native_accessToken)
		{
			global::Com.Facebook.ILoginStatusCallback __this = global::Java.Lang.Object.GetObject<global::Com.Facebook.ILoginStatusCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Facebook.AccessToken? accessToken = global::Java.Lang.Object.GetObject<global::Com.Facebook.AccessToken> (native_accessToken, JniHandleOwnership.DoNotTransfer)!;
			__this.OnCompleted (accessToken);
		}

		public unsafe void OnCompleted (global::Com.Facebook.AccessToken? accessToken)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null token becomes IntPtr.Zero; otherwise the wrapper's own handle is passed,
				// so no local reference is made and only KeepAlive is needed in finally.
				__args [0] = new JniArgumentValue ((accessToken == null) ? IntPtr.Zero : ((global::Java.Lang.Object) accessToken).Handle);
				_members_com_facebook_LoginStatusCallback.InstanceMethods.InvokeAbstractVoidMethod ("onCompleted.(Lcom/facebook/AccessToken;)V", this, __args);
			} finally {
				GC.KeepAlive (accessToken);
			}
		}

		static Delegate? cb_onError_OnError_Ljava_lang_Exception__V;
#pragma warning disable 0169
		static Delegate GetOnError_Ljava_lang_Exception_Handler ()
		{
			if (cb_onError_OnError_Ljava_lang_Exception__V == null)
				cb_onError_OnError_Ljava_lang_Exception__V = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnError_Ljava_lang_Exception_);
			return cb_onError_OnError_Ljava_lang_Exception__V;
		}

		static void n_OnError_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_exception)
		{
			global::Com.Facebook.ILoginStatusCallback __this = global::Java.Lang.Object.GetObject<global::Com.Facebook.ILoginStatusCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.Exception? exception = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_exception, JniHandleOwnership.DoNotTransfer)!;
			__this.OnError (exception);
		}

		public unsafe void OnError (global::Java.Lang.Exception? exception)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The exception is cast to Throwable to reach its handle, and a null exception
				// still maps to IntPtr.Zero.
				__args [0] = new JniArgumentValue ((exception == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) exception).Handle);
				_members_com_facebook_LoginStatusCallback.InstanceMethods.InvokeAbstractVoidMethod ("onError.(Ljava/lang/Exception;)V", this, __args);
			} finally {
				GC.KeepAlive (exception);
			}
		}

		static Delegate? cb_onFailure_OnFailure_V;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PP_V takes only the env pointer and the receiver, matching the argument-free
		/// onFailure.
		/// </summary>
		static Delegate GetOnFailureHandler ()
		{
			if (cb_onFailure_OnFailure_V == null)
				cb_onFailure_OnFailure_V = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFailure);
			return cb_onFailure_OnFailure_V;
		}

		static void n_OnFailure (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Facebook.ILoginStatusCallback __this = global::Java.Lang.Object.GetObject<global::Com.Facebook.ILoginStatusCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnFailure ();
		}

		public unsafe void OnFailure ()
		{
			// Passes null for the argument array because the ()V descriptor takes no parameters
			// and returns nothing.
			_members_com_facebook_LoginStatusCallback.InstanceMethods.InvokeAbstractVoidMethod ("onFailure.()V", this, null);
		}

		/// <summary>
		/// Shared table that resolves the Java class and method IDs for every call in this wrapper.
		/// </summary>
		static readonly JniPeerMembers _members_com_facebook_LoginStatusCallback = new XAPeerMembers ("com/facebook/LoginStatusCallback", typeof (ILoginStatusCallbackInvoker));
	}
}
