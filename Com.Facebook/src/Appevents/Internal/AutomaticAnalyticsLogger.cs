/*
 * Exposes the static members of the Java class
 * com.facebook.appevents.internal.AutomaticAnalyticsLogger to .NET, forwarding each call over JNI.
 * Instance reads the Java INSTANCE field, and IsImplicitPurchaseLoggingEnabled asks Java again
 * each time it is read. The Log methods pass their values straight through, with no checks and no
 * result. String arguments become temporary Java strings that are freed in finally blocks after
 * the call, whether it succeeds or throws.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Facebook.Appevents.Internal;

/// <summary>
/// AutomaticAnalyticsLogger is an internal class in Java and marked as deprecated in the
/// binding to signify it should not be used by consuming code. Internal types may change
/// or be removed without notice. Use them at your own risk.
/// </summary>
[Obsolete("While this type is 'public', Google considers it internal API and reserves the right to modify or delete it in the future. Use at your own risk.", DiagnosticId = "XAOBS001")]
[Register("com/facebook/appevents/internal/AutomaticAnalyticsLogger", DoNotGenerateAcw = true)]
public sealed class AutomaticAnalyticsLogger : Java.Lang.Object
{
    /// <summary>
    /// Resolves the Java class by its JNI name; both the static field read and the static method
    /// calls below go through it.
    /// </summary>
    private static readonly JniPeerMembers _members = new XAPeerMembers("com/facebook/appevents/internal/AutomaticAnalyticsLogger", typeof(AutomaticAnalyticsLogger));

    [Register("INSTANCE")]
    public static AutomaticAnalyticsLogger Instance
    {
        get
        {
            // Each read fetches the field again and wraps the new local reference, so nothing is
            // cached on the .NET side.
            var value = _members.StaticFields.GetObjectValue("INSTANCE.Lcom/facebook/appevents/internal/AutomaticAnalyticsLogger;");
            return GetObject<AutomaticAnalyticsLogger>(value.Handle, JniHandleOwnership.TransferLocalRef);
        }
    }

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
    /// Wraps an existing Java reference; transfer tells the base class how to treat its ownership.
    /// </summary>
    internal AutomaticAnalyticsLogger(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public static unsafe bool IsImplicitPurchaseLoggingEnabled
    {
        [Register("isImplicitPurchaseLoggingEnabled", "()Z", "")]
        get
        {
            // The argument pointer is null because the Java method takes no parameters; the answer
            // is not stored, so two reads can differ if Java's state changes.
            return _members.StaticMethods.InvokeBooleanMethod("isImplicitPurchaseLoggingEnabled.()Z", null);
        }
    }

    [Register("logActivateAppEvent", "()V", "")]
    public static unsafe void LogActivateAppEvent()
    {
        // Takes no arguments and returns nothing, so the only JNI work is the lookup and the call
        // itself.
        _members.StaticMethods.InvokeVoidMethod("logActivateAppEvent.()V", null);
    }

    [Register("logActivityTimeSpentEvent", "(Ljava/lang/String;J)V", "")]
    public static unsafe void LogActivityTimeSpentEvent(string activityName, long timeSpentInSeconds)
    {
        IntPtr nativeActivityName = JNIEnv.NewString(activityName);
        try
        {
            // Two slots in signature order: the name as a Java string, then the duration as a Java
            // long (J), which the 64-bit C# long matches.
            JniArgumentValue* args = stackalloc JniArgumentValue[2];
            args[0] = new JniArgumentValue(nativeActivityName);
            args[1] = new JniArgumentValue(timeSpentInSeconds);
            _members.StaticMethods.InvokeVoidMethod("logActivityTimeSpentEvent.(Ljava/lang/String;J)V", args);
        }
        finally
        {
            // Frees the Java string made from activityName, even if the call throws.
            JNIEnv.DeleteLocalRef(nativeActivityName);
        }
    }

    [Register("logPurchase", "(Ljava/lang/String;Ljava/lang/String;Z)V", "")]
    public static unsafe void LogPurchase(string purchase, string skuDetails, bool isSubscription)
    {
        IntPtr nativePurchase = JNIEnv.NewString(purchase);
        IntPtr nativeSkuDetails = JNIEnv.NewString(skuDetails);
        try
        {
            // Three slots matching (String, String, boolean): purchase, then skuDetails, then
            // isSubscription as a Java boolean (Z).
            JniArgumentValue* args = stackalloc JniArgumentValue[3];
            args[0] = new JniArgumentValue(nativePurchase);
            args[1] = new JniArgumentValue(nativeSkuDetails);
            args[2] = new JniArgumentValue(isSubscription);
            _members.StaticMethods.InvokeVoidMethod("logPurchase.(Ljava/lang/String;Ljava/lang/String;Z)V", args);
        }
        finally
        {
            // Both local references are deleted here, so repeated logging does not pile up local
            // references in the JNI frame.
            JNIEnv.DeleteLocalRef(nativePurchase);
            JNIEnv.DeleteLocalRef(nativeSkuDetails);
        }
    }
}
