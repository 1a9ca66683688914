/*
 * Wraps the Java enum ShareDialogFeature, which also implements IDialogFeature, so .NET code can
 * use its constants and getters. The six constants, Hashtag through Video, are static properties;
 * each one reads the matching Java static field again on every get, with no cached value. Action
 * and MinVersion call the Java getters on the enum instance through JNI. ValueOf and Values call
 * the enum's static methods and turn the Java results back into managed peers, and ValueOf frees
 * the Java string it creates.
 */
using System;
using System.Text;
using Android.Runtime;
using Com.Facebook.Internal;

namespace Com.Facebook.Share.Internal
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.facebook.share.internal']/class[@name='ShareDialogFeature']"
    [Register("com/facebook/share/internal/ShareDialogFeature", DoNotGenerateAcw = true)]
    public sealed class ShareDialogFeature : global::Java.Lang.Enum, global::Com.Facebook.Internal.IDialogFeature
    {
        /// <summary>
        /// One member table serves all the constants, getters and static methods below; the JNI
        /// name must match the Java enum exactly.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/facebook/share/internal/ShareDialogFeature", typeof(ShareDialogFeature));

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        internal static nint class_ref
        {
            // Raw jclass handle for code in this assembly that calls JNI directly.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        protected override nint ThresholdClass
        {
            // Used by the runtime to choose between calling this exact class and dispatching
            // virtually.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        protected override global::System.Type ThresholdType
        {
            // Paired with ThresholdClass to tell a managed subclass apart from this wrapper.
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Only the runtime builds these, when wrapping a Java enum constant; managed code never
        /// creates a new constant.
        /// </summary>
        internal ShareDialogFeature(nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        [Register("HASHTAG")]
        public static global::Com.Facebook.Share.Internal.ShareDialogFeature Hashtag
        {
            get
            {
                // The field key is the field name plus its JNI type descriptor, separated by a
                // dot; a wrong descriptor makes the field lookup fail.
                return global::Java.Lang.Object.GetObject<global::Com.Facebook.Share.Internal.ShareDialogFeature>(_members.StaticFields.GetObjectValue("HASHTAG.Lcom/facebook/share/internal/ShareDialogFeature;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("LINK_SHARE_QUOTES")]
        public static global::Com.Facebook.Share.Internal.ShareDialogFeature LinkShareQuotes
        {
            get
            {
                // Same pattern as Hashtag: a fresh static field read, with the local reference
                // handed to the returned wrapper.
                return global::Java.Lang.Object.GetObject<global::Com.Facebook.Share.Internal.ShareDialogFeature>(_members.StaticFields.GetObjectValue("LINK_SHARE_QUOTES.Lcom/facebook/share/internal/ShareDialogFeature;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("MULTIMEDIA")]
        public static global::Com.Facebook.Share.Internal.ShareDialogFeature Multimedia
        {
            get
            {
                // Read through the same member table as the other constants.
                return global::Java.Lang.Object.GetObject<global::Com.Facebook.Share.Internal.ShareDialogFeature>(_members.StaticFields.GetObjectValue("MULTIMEDIA.Lcom/facebook/share/internal/ShareDialogFeature;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("PHOTOS")]
        public static global::Com.Facebook.Share.Internal.ShareDialogFeature Photos
        {
            get
            {
                // Only the field name in the key changes between these constant getters.
                return global::Java.Lang.Object.GetObject<global::Com.Facebook.Share.Internal.ShareDialogFeature>(_members.StaticFields.GetObjectValue("PHOTOS.Lcom/facebook/share/internal/ShareDialogFeature;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("SHARE_DIALOG")]
        public static global::Com.Facebook.Share.Internal.ShareDialogFeature ShareDialog
        {
            get
            {
                // Each get crosses JNI, so a caller in a loop should keep the result in a local
                // variable.
                return global::Java.Lang.Object.GetObject<global::Com.Facebook.Share.Internal.ShareDialogFeature>(_members.StaticFields.GetObjectValue("SHARE_DIALOG.Lcom/facebook/share/internal/ShareDialogFeature;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("VIDEO")]
        public static global::Com.Facebook.Share.Internal.ShareDialogFeature Video
        {
            get
            {
                // Video is the last of the six constants exposed here.
                return global::Java.Lang.Object.GetObject<global::Com.Facebook.Share.Internal.ShareDialogFeature>(_members.StaticFields.GetObjectValue("VIDEO.Lcom/facebook/share/internal/ShareDialogFeature;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.share.internal']/class[@name='ShareDialogFeature']/method[@name='getAction' and count(parameter)=0]"
        public unsafe global::System.String Action
        {
            [Register("getAction", "()Ljava/lang/String;", "")]
            get
            {
                // The id is the method name plus its JNI signature, separated by a dot, and the
                // member table uses it to find and reuse the method ID.
                const string __id = "getAction.()Ljava/lang/String;";
                // Dispatches virtually on the Java object, so any override of getAction on a Java
                // enum constant is the one that runs.
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
                // Copies the Java string into a managed string and releases the local reference; a
                // null Java result gives a null string.
                return global::Android.Runtime.JNIEnv.GetString(__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.share.internal']/class[@name='ShareDialogFeature']/method[@name='getMinVersion' and count(parameter)=0]"
        public unsafe int MinVersion
        {
            [Register("getMinVersion", "()I", "")]
            get
            {
                const string __id = "getMinVersion.()I";
                // An int comes back as a plain value, so there is no reference to release.
                return _members.InstanceMethods.InvokeAbstractInt32Method(__id, this, null);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.share.internal']/class[@name='ShareDialogFeature']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("valueOf", "(Ljava/lang/String;)Lcom/facebook/share/internal/ShareDialogFeature;", "")]
        public static unsafe global::Com.Facebook.Share.Internal.ShareDialogFeature ValueOf(global::System.String value)
        {
            const string __id = "valueOf.(Ljava/lang/String;)Lcom/facebook/share/internal/ShareDialogFeature;";
            // A new Java string is made from the managed value; it must be deleted below, because
            // static calls do not take ownership of it.
            var native_value = global::Android.Runtime.JNIEnv.NewString(value);
            try
            {
                // One argument slot, matching the single String parameter in the signature.
                var __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                __args[0] = new global::Java.Interop.JniArgumentValue(native_value);
                // Java's valueOf throws IllegalArgumentException for a name that matches no
                // constant, and that surfaces here as a Java exception.
                var __rm = _members.StaticMethods.InvokeObjectMethod(__id, __args);
                return global::Java.Lang.Object.GetObject<global::Com.Facebook.Share.Internal.ShareDialogFeature>(__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Runs even if valueOf throws, so a bad name does not leak the local string
                // reference.
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_value);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.share.internal']/class[@name='ShareDialogFeature']/method[@name='values' and count(parameter)=0]"
        [Register("values", "()[Lcom/facebook/share/internal/ShareDialogFeature;", "")]
        public static unsafe global::Com.Facebook.Share.Internal.ShareDialogFeature[] Values()
        {
            const string __id = "values.()[Lcom/facebook/share/internal/ShareDialogFeature;";
            // Passes null for the arguments because values() takes no parameters.
            var __rm = _members.StaticMethods.InvokeObjectMethod(__id, null);
            // Copies the Java array into a new managed array of wrappers; Java's values() returns
            // the constants in the order they are declared.
            return (global::Com.Facebook.Share.Internal.ShareDialogFeature[])global::Android.Runtime.JNIEnv.GetArray(__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef, typeof(global::Com.Facebook.Share.Internal.ShareDialogFeature));
        }
    }
}
