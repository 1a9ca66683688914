/*
 * Exposes the Java class com/facebook/share/internal/ShareContentValidation and its nested
 * Validator class to .NET as managed peers. Each class keeps its own static JniPeerMembers table,
 * keyed by its JNI class name, and every handle, field read and constructor call goes through that
 * table. Instance reads the Java static INSTANCE field again on each access and wraps the
 * reference it gets back. No validation runs in managed code here: whatever work happens is on the
 * Java side, reached through JNI.
 */
using Android.Runtime;

namespace Com.Facebook.Share.Internal
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.facebook.share.internal']/class[@name='ShareContentValidation']"
    [global::Android.Runtime.Register("com/facebook/share/internal/ShareContentValidation", DoNotGenerateAcw = true)]
    public sealed class ShareContentValidation : global::Java.Lang.Object
    {

        /// <summary>
        /// Shared by every property below; it resolves the Java class by this exact JNI name, so
        /// the string must match the Java type or lookups fail.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/facebook/share/internal/ShareContentValidation", typeof (ShareContentValidation));

        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        internal static nint class_ref {
            // Raw JNI class handle, for code in this assembly that needs the jclass directly.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        protected override nint ThresholdClass {
            // The runtime compares against this class handle to decide whether a call reaches a
            // Java subclass or this exact class.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            // Returned together with ThresholdClass so the runtime can tell a managed subclass
            // from this wrapper type.
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object; transfer says whether the wrapper takes over the handle
        /// or only borrows it.
        /// </summary>
        internal ShareContentValidation (nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.share.internal']/class[@name='ShareContentValidation']/field[@name='INSTANCE']"
        [Register ("INSTANCE")]
        public static global::Com.Facebook.Share.Internal.ShareContentValidation Instance {
            get {
                // Nothing is cached: each get makes a JNI field read, and TransferLocalRef hands
                // the local reference to the wrapper so it is not leaked.
                return global::Java.Lang.Object.GetObject<global::Com.Facebook.Share.Internal.ShareContentValidation> (_members.StaticFields.GetObjectValue ("INSTANCE.Lcom/facebook/share/internal/ShareContentValidation;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }
        // Metadata.xml XPath class reference: path="/api/package[@name='com.facebook.share.internal']/class[@name='ShareContentValidation']/class[@name='Validator']"
        [global::Android.Runtime.Register ("com/facebook/share/internal/ShareContentValidation$Validator", DoNotGenerateAcw=true)]
        public class Validator : global::Java.Lang.Object {

            /// <summary>
            /// This table is separate from the outer class's table because Validator is its own
            /// Java class, named with the $ separator.
            /// </summary>
            static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/facebook/share/internal/ShareContentValidation$Validator", typeof (ShareContentValidation.Validator));

            [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public override global::Java.Interop.JniPeerMembers JniPeerMembers {
                get { return _members; }
            }
    
            internal static new nint class_ref {
                // Returns the Validator class handle, not the outer class's, inside the nested
                // type.
                get { return _members.JniPeerType.PeerReference.Handle; }
            }
    
            [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
            protected override nint ThresholdClass {
                get { return _members.JniPeerType.PeerReference.Handle; }
            }
    
            [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
            protected override global::System.Type ThresholdType {
                get { return _members.ManagedPeerType; }
            }

            /// <summary>
            /// Used when a Java Validator already exists and only needs a managed wrapper, for
            /// example when it is returned from a Java call.
            /// </summary>
            protected Validator (nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
            {
            }

            // Metadata.xml XPath constructor reference: path="/api/package[@name='com.facebook.share.internal']/class[@name='ShareContentValidation']/class[@name='Validator']/constructor[@name='ShareContentValidation.Validator' and count(parameter)=0]"
            [Register (".ctor", "()V", "")]
            public unsafe Validator () : base (global::System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // A nonzero handle means a Java object is already attached to this peer, so
                // creating a second one is skipped.
                if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
                    return;

                global::Java.Interop.JniObjectReference reference;
                // Passing the runtime type lets a managed subclass of Validator be created as its
                // own Java type rather than as the base class.
                reference = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
                    // The handle is set before FinishCreateInstance runs the Java constructor, so
                    // any call back into managed code during construction finds this peer.
                    SetHandle (reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
            }
        }
    }
}
