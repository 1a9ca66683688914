/*
 * Exposes the Java class com.facebook.appevents.internal.AppLinkManager to .NET by forwarding each
 * public method over JNI to the Java object this wrapper holds. A caller gets a wrapper from the
 * nested Companion's Instance property, which asks Java for the object, and then calls methods on
 * it. The internal constructor only adopts an existing Java handle. Every call packs its arguments
 * into a stack array in the order of the Java signature and turns managed objects into their
 * handles, with null becoming a null reference. It keeps those arguments alive until Java returns,
 * and copies string results into .NET strings while releasing their local references.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Runtime;
using Java.Interop;

namespace Com.Facebook.Appevents.Internal;

[Register("com/facebook/appevents/internal/AppLinkManager", DoNotGenerateAcw = true)]
public sealed class AppLinkManager : Java.Lang.Object
{
    /// <summary>
    /// Each constant copies the value of the Java field named in its Register attribute, so .NET
    /// code can read it without a JNI call.
    /// </summary>
    [Register("APPLINK_DATA_KEY")]
    public const string ApplinkDataKey = "al_applink_data";
    [Register("APPLINK_INFO")]
    public const string ApplinkInfo = "com.facebook.sdk.APPLINK_INFO";
    [Register("CAMPAIGN_IDS_KEY")]
    public const string CampaignIdsKey = "campaign_ids";

    /// <summary>
    /// Resolves the Java class by its JNI name once for the type; every method and property below
    /// routes its JNI calls through this object, so the name must match the Java class exactly.
    /// </summary>
    private static readonly JniPeerMembers _members = new XAPeerMembers("com/facebook/appevents/internal/AppLinkManager", typeof(AppLinkManager));

    internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JniPeerMembers JniPeerMembers => _members;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override Type ThresholdType => _members.ManagedPeerType;

    /// <summary>
    /// Creates no Java object; it wraps an existing reference, and transfer tells the base class
    /// how to treat ownership of that reference.
    /// </summary>
    internal AppLinkManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    [Register("getCampaignIDFromIntentExtra", "(Landroid/content/Intent;)Ljava/lang/String;", "")]
    public unsafe string GetCampaignIDFromIntentExtra(Intent intent)
    {
        try
        {
            // One slot for the single Java parameter; stackalloc keeps it on the stack, so it
            // lives only for this call.
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            // A null Intent is sent as IntPtr.Zero, which Java receives as null.
            args[0] = new JniArgumentValue(intent == null ? IntPtr.Zero : intent.Handle);
            // A nonvirtual call runs this Java class's own implementation on this object, looked
            // up by the name-plus-signature key, which must match the Java method.
            var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getCampaignIDFromIntentExtra.(Landroid/content/Intent;)Ljava/lang/String;", this, args);
            // TransferLocalRef lets the conversion release the returned local reference once the
            // text is copied into a .NET string.
            return JNIEnv.GetString(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
        finally
        {
            // Keeps intent reachable until the JNI call has finished, so its handle cannot be
            // released while Java is still using it.
            GC.KeepAlive(intent);
        }
    }

    [Register("getCampaignIDFromUri", "(Landroid/net/Uri;)Ljava/lang/String;", "")]
    public unsafe string GetCampaignIDFromUri(Android.Net.Uri uri)
    {
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(uri == null ? IntPtr.Zero : uri.Handle);
            var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getCampaignIDFromUri.(Landroid/net/Uri;)Ljava/lang/String;", this, args);
            return JNIEnv.GetString(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
        finally
        {
            GC.KeepAlive(uri);
        }
    }

    [Register("getInfo", "(Ljava/lang/String;)Ljava/lang/String;", "")]
    public unsafe string GetInfo(string key)
    {
        // NewString creates a Java string as a local reference; the finally block deletes it even
        // when the call throws.
        IntPtr nativeKey = JNIEnv.NewString(key);
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(nativeKey);
            var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getInfo.(Ljava/lang/String;)Ljava/lang/String;", this, args);
            return JNIEnv.GetString(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
        finally
        {
            JNIEnv.DeleteLocalRef(nativeKey);
        }
    }

    [Register("handleURL", "(Landroid/app/Activity;)V", "")]
    public unsafe void HandleURL(Android.App.Activity activity)
    {
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(activity == null ? IntPtr.Zero : activity.Handle);
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("handleURL.(Landroid/app/Activity;)V", this, args);
        }
        finally
        {
            GC.KeepAlive(activity);
        }
    }

    [Register("processCampaignIds", "(Landroid/net/Uri;Landroid/content/Intent;)V", "")]
    public unsafe void ProcessCampaignIds(Android.Net.Uri uri, Intent intent)
    {
        try
        {
            // Two slots, filled in the Java signature's order: the Uri first, then the Intent.
            JniArgumentValue* args = stackalloc JniArgumentValue[2];
            args[0] = new JniArgumentValue(uri == null ? IntPtr.Zero : uri.Handle);
            args[1] = new JniArgumentValue(intent == null ? IntPtr.Zero : intent.Handle);
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("processCampaignIds.(Landroid/net/Uri;Landroid/content/Intent;)V", this, args);
        }
        finally
        {
            // Both wrappers are held until the call returns, for the same reason as in the
            // single-argument methods.
            GC.KeepAlive(uri);
            GC.KeepAlive(intent);
        }
    }

    [Register("setupLifecycleListener", "(Landroid/app/Application;)V", "")]
    public unsafe void SetupLifecycleListener(Application application)
    {
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(application == null ? IntPtr.Zero : application.Handle);
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("setupLifecycleListener.(Landroid/app/Application;)V", this, args);
        }
        finally
        {
            GC.KeepAlive(application);
        }
    }

    [Register("com/facebook/appevents/internal/AppLinkManager$Companion", DoNotGenerateAcw = true)]
    public sealed class Companion : Java.Lang.Object
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/facebook/appevents/internal/AppLinkManager$Companion", typeof(Companion));

        internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers => _members;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType => _members.ManagedPeerType;

        internal Companion(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Each read calls Java getInstance on this companion object and wraps the returned local
        /// reference; null is passed for the arguments because the method takes none.
        /// </summary>
        public unsafe AppLinkManager Instance
        {
            [Register("getInstance", "()Lcom/facebook/appevents/internal/AppLinkManager;", "")]
            get
            {
                var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getInstance.()Lcom/facebook/appevents/internal/AppLinkManager;", this, null);
                return GetObject<AppLinkManager>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
