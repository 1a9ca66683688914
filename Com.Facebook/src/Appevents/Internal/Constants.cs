/*
 * Exposes a Java class's string constants to managed code as C# const fields, plus a static
 * accessor for its INSTANCE singleton and a static int getter. The const strings are fixed at
 * compile time, so reading them never touches Java. Only Instance and
 * DefaultAppEventsSessionTimeoutInSeconds cross the JNI boundary, and both go through the shared
 * _members table, which ties the managed type to the JNI class name and looks up fields and
 * methods by name and signature. The compiler copies each const into every caller, so a changed
 * value here only reaches code that is recompiled against it. The internal constructor is how the
 * runtime wraps a Java reference when Instance is read; callers outside this assembly cannot
 * create an instance themselves.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Facebook.Appevents.Internal;

// Metadata.xml XPath class reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']"
[global::Android.Runtime.Register ("com/facebook/appevents/internal/Constants", DoNotGenerateAcw=true)]
public sealed class Constants : global::Java.Lang.Object {

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='AA_TIME_SPENT_EVENT_NAME']"
	[Register ("AA_TIME_SPENT_EVENT_NAME")]
	public const string AaTimeSpentEventName = (string) "fb_aa_time_spent_on_view";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='AA_TIME_SPENT_SCREEN_PARAMETER_NAME']"
	[Register ("AA_TIME_SPENT_SCREEN_PARAMETER_NAME")]
	public const string AaTimeSpentScreenParameterName = (string) "fb_aa_time_spent_view_name";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_NAME_EVENT_KEY']"
	[Register ("EVENT_NAME_EVENT_KEY")]
	public const string EventNameEventKey = (string) "_eventName";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_AVAILABILITY']"
	[Register ("EVENT_PARAM_PRODUCT_AVAILABILITY")]
	public const string EventParamProductAvailability = (string) "fb_product_availability";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_BRAND']"
	[Register ("EVENT_PARAM_PRODUCT_BRAND")]
	public const string EventParamProductBrand = (string) "fb_product_brand";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_CONDITION']"
	[Register ("EVENT_PARAM_PRODUCT_CONDITION")]
	public const string EventParamProductCondition = (string) "fb_product_condition";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_DESCRIPTION']"
	[Register ("EVENT_PARAM_PRODUCT_DESCRIPTION")]
	public const string EventParamProductDescription = (string) "fb_product_description";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_GTIN']"
	[Register ("EVENT_PARAM_PRODUCT_GTIN")]
	public const string EventParamProductGtin = (string) "fb_product_gtin";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_IMAGE_LINK']"
	[Register ("EVENT_PARAM_PRODUCT_IMAGE_LINK")]
	public const string EventParamProductImageLink = (string) "fb_product_image_link";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_ITEM_ID']"
	[Register ("EVENT_PARAM_PRODUCT_ITEM_ID")]
	public const string EventParamProductItemId = (string) "fb_product_item_id";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_LINK']"
	[Register ("EVENT_PARAM_PRODUCT_LINK")]
	public const string EventParamProductLink = (string) "fb_product_link";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_MPN']"
	[Register ("EVENT_PARAM_PRODUCT_MPN")]
	public const string EventParamProductMpn = (string) "fb_product_mpn";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_PRICE_AMOUNT']"
	[Register ("EVENT_PARAM_PRODUCT_PRICE_AMOUNT")]
	public const string EventParamProductPriceAmount = (string) "fb_product_price_amount";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_PRICE_CURRENCY']"
	[Register ("EVENT_PARAM_PRODUCT_PRICE_CURRENCY")]
	public const string EventParamProductPriceCurrency = (string) "fb_product_price_currency";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='EVENT_PARAM_PRODUCT_TITLE']"
	[Register ("EVENT_PARAM_PRODUCT_TITLE")]
	public const string EventParamProductTitle = (string) "fb_product_title";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_FREE_TRIAL_PERIOD']"
	[Register ("IAP_FREE_TRIAL_PERIOD")]
	public const string IapFreeTrialPeriod = (string) "fb_free_trial_period";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_INTRO_PRICE_AMOUNT_MICROS']"
	[Register ("IAP_INTRO_PRICE_AMOUNT_MICROS")]
	public const string IapIntroPriceAmountMicros = (string) "fb_intro_price_amount_micros";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_INTRO_PRICE_CYCLES']"
	[Register ("IAP_INTRO_PRICE_CYCLES")]
	public const string IapIntroPriceCycles = (string) "fb_intro_price_cycles";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_PACKAGE_NAME']"
	[Register ("IAP_PACKAGE_NAME")]
	public const string IapPackageName = (string) "fb_iap_package_name";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_PRODUCT_DESCRIPTION']"
	[Register ("IAP_PRODUCT_DESCRIPTION")]
	public const string IapProductDescription = (string) "fb_iap_product_description";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_PRODUCT_ID']"
	[Register ("IAP_PRODUCT_ID")]
	public const string IapProductId = (string) "fb_iap_product_id";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_PRODUCT_TITLE']"
	[Register ("IAP_PRODUCT_TITLE")]
	public const string IapProductTitle = (string) "fb_iap_product_title";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_PRODUCT_TYPE']"
	[Register ("IAP_PRODUCT_TYPE")]
	public const string IapProductType = (string) "fb_iap_product_type";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_PURCHASE_TIME']"
	[Register ("IAP_PURCHASE_TIME")]
	public const string IapPurchaseTime = (string) "fb_iap_purchase_time";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_PURCHASE_TOKEN']"
	[Register ("IAP_PURCHASE_TOKEN")]
	public const string IapPurchaseToken = (string) "fb_iap_purchase_token";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_SUBSCRIPTION_AUTORENEWING']"
	[Register ("IAP_SUBSCRIPTION_AUTORENEWING")]
	public const string IapSubscriptionAutorenewing = (string) "fb_iap_subs_auto_renewing";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='IAP_SUBSCRIPTION_PERIOD']"
	[Register ("IAP_SUBSCRIPTION_PERIOD")]
	public const string IapSubscriptionPeriod = (string) "fb_iap_subs_period";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='LOG_TIME_APP_EVENT_KEY']"
	[Register ("LOG_TIME_APP_EVENT_KEY")]
	public const string LogTimeAppEventKey = (string) "_logTime";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/field[@name='INSTANCE']"
	[Register ("INSTANCE")]
	public static global::Com.Facebook.Appevents.Internal.Constants Instance {
		// Each read does a fresh JNI static-field lookup, and nothing is cached on the managed
		// side.
		get {
			// The lookup key is the field name, a dot, then its JNI type descriptor, so a mismatch
			// in either part fails at runtime rather than at compile time. GetObjectValue returns
			// a local reference, and TransferLocalRef gives ownership of it to GetObject, which
			// releases it after wrapping so no local reference is left behind. GetObject reuses an
			// existing managed wrapper for the same Java object when one is registered; otherwise
			// it builds one through the internal constructor. A null field gives a zero handle and
			// a null result.
			return global::Java.Lang.Object.GetObject<global::Com.Facebook.Appevents.Internal.Constants> (_members.StaticFields.GetObjectValue ("INSTANCE.Lcom/facebook/appevents/internal/Constants;").Handle, JniHandleOwnership.TransferLocalRef);
		}
	}

	/// <summary>
	/// Declared with new to hide the base member of the same name, so code naming this type gets
	/// this Java class's JNI handle rather than a base class's.
	/// </summary>
	internal static new IntPtr class_ref {
		get {
			// The handle comes from the class name given to _members and is owned by that table,
			// so callers should treat it as borrowed and not release it.
			return _members.JniPeerType.PeerReference.Handle;
		}
	}

	[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "This getter is only called if you already have an instance you're using, which means the type hasn't been trimmed.")]
	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		// Returns the same static table the static members use, so the plumbing in
		// Java.Lang.Object resolves fields and methods against this class's JNI name.
		get { return _members; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override IntPtr ThresholdClass {
		// Together with ThresholdType, this tells the base Java.Lang.Object which Java class and
		// managed type this binding layer stands for. Both are taken from _members, so they stay
		// in step with each other.
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override global::System.Type ThresholdType {
		// ManagedPeerType is the typeof(Constants) passed when _members was built.
		get { return _members.ManagedPeerType; }
	}

	/// <summary>
	/// The runtime calls this when it must wrap a Java reference, for example from Instance.
	/// transfer says whether the wrapper copies the handle, takes it over or only borrows it. The
	/// class is sealed and has no other constructor, so this is the only way an instance comes into
	/// being.
	/// </summary>
	internal Constants (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	// Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.appevents.internal']/class[@name='Constants']/method[@name='getDefaultAppEventsSessionTimeoutInSeconds' and count(parameter)=0]"
	public static unsafe int DefaultAppEventsSessionTimeoutInSeconds {
		// Maps the getter to the Java static method name and the JNI signature ()I, meaning no
		// parameters and an int result. The empty third argument leaves it with no connector,
		// because a static method cannot be overridden from managed code.
		[Register ("getDefaultAppEventsSessionTimeoutInSeconds", "()I", "")]
		get {
			// The id is the method name, a dot and the signature, which is the form StaticMethods
			// uses to find the Java method.
			const string __id = "getDefaultAppEventsSessionTimeoutInSeconds.()I";
			// Passing null for the arguments is valid because the signature declares no
			// parameters. Every read makes a new call into Java, so the result is whatever the
			// Java side returns at that moment.
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}
	}

	/// <summary>
	/// Set by the static initialiser before any static member above can use it. The class name
	/// string must match the Java class exactly; otherwise Instance, class_ref and the method
	/// lookup all fail at runtime.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("com/facebook/appevents/internal/Constants", typeof (Constants));
}
