/*
 * Lets C# reach a Java broadcast receiver class. The receiver is obtained through
 * GetInstance(context), either statically or through the Companion instance, and OnReceive and
 * Finalize calls are forwarded to the Java implementation. Each call goes through the per-class
 * _members table, which resolves Java methods by name and JNI signature. Each Context or Intent
 * argument is held with GC.KeepAlive until the Java call returns.
 */
using Android.Content;
using Android.Runtime;
using Java.Interop;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Com.Facebook.Internal
{
	[Register("com/facebook/internal/BoltsMeasurementEventListener", DoNotGenerateAcw = true)]
	public sealed class BoltsMeasurementEventListener : BroadcastReceiver
	{
		/// <summary>
		/// Raw handle of the Java receiver class resolved by _members.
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
		/// With ThresholdType, tells the BroadcastReceiver base which Java class and managed type
		/// own these lookups.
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
		/// Runtime entry for wrapping an existing Java receiver. With no public constructor,
		/// instances come only from GetInstance or from Java itself.
		/// </summary>
		internal BoltsMeasurementEventListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		[Register("finalize", "()V", "")]
		public unsafe void Finalize()
		{
			// Invokes the Java finalize method directly and non-virtually on the wrapped object.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod("finalize.()V", this, null);
		}

		[Register("getInstance", "(Landroid/content/Context;)Lcom/facebook/internal/BoltsMeasurementEventListener;", "")]
		public static unsafe BoltsMeasurementEventListener GetInstance(Android.Content.Context p0)
		{
			try
			{
				JniArgumentValue* args = stackalloc JniArgumentValue[1];
				// A null context is sent to Java as a zero handle.
				args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : p0.Handle);
				// Static Java call. GetObject adopts the returned local reference and yields null
				// when Java returns null.
				JniObjectReference result = _members.StaticMethods.InvokeObjectMethod("getInstance.(Landroid/content/Context;)Lcom/facebook/internal/BoltsMeasurementEventListener;", args);
				return Java.Lang.Object.GetObject<BoltsMeasurementEventListener>(result.Handle, JniHandleOwnership.TransferLocalRef);
			}
			finally
			{
				GC.KeepAlive(p0);
			}
		}

		[Register("onReceive", "(Landroid/content/Context;Landroid/content/Intent;)V", "")]
		public override unsafe void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
		{
			try
			{
				// The two-slot stack buffer holds the arguments in JNI signature order: context
				// first, then intent.
				JniArgumentValue* args = stackalloc JniArgumentValue[2];
				args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				args[1] = new JniArgumentValue(intent == null ? IntPtr.Zero : intent.Handle);
				// The abstract-method invoker is used because onReceive is abstract on the
				// receiver base type, so Java resolves it on the object's own class.
				_members.InstanceMethods.InvokeAbstractVoidMethod("onReceive.(Landroid/content/Context;Landroid/content/Intent;)V", this, args);
			}
			finally
			{
				// Both arguments stay reachable until Java has returned, so neither handle can be
				// released mid-call.
				GC.KeepAlive(context);
				GC.KeepAlive(intent);
			}
		}

		/// <summary>
		/// Lookup table for the outer receiver class, keyed by its Java name.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers("com/facebook/internal/BoltsMeasurementEventListener", typeof(BoltsMeasurementEventListener));

		/// <summary>
		/// Wraps the Java Companion object of the receiver class. Its GetInstance is an instance
		/// call that mirrors the static one above.
		/// </summary>
		[Register("com/facebook/internal/BoltsMeasurementEventListener$Companion", DoNotGenerateAcw = true)]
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

			[Register("getInstance", "(Landroid/content/Context;)Lcom/facebook/internal/BoltsMeasurementEventListener;", "")]
			public unsafe BoltsMeasurementEventListener GetInstance(Android.Content.Context context)
			{
				try
				{
					JniArgumentValue* args = stackalloc JniArgumentValue[1];
					args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
					// Non-virtual call on this Companion object, with the same null handling and
					// reference adoption as the static GetInstance.
					JniObjectReference result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getInstance.(Landroid/content/Context;)Lcom/facebook/internal/BoltsMeasurementEventListener;", this, args);
					return Java.Lang.Object.GetObject<BoltsMeasurementEventListener>(result.Handle, JniHandleOwnership.TransferLocalRef);
				}
				finally
				{
					GC.KeepAlive(context);
				}
			}

			/// <summary>
			/// Keyed by the $Companion Java name, so its method lookups stay separate from the
			/// outer class.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers("com/facebook/internal/BoltsMeasurementEventListener$Companion", typeof(BoltsMeasurementEventListener.Companion));
		}
	}
}
