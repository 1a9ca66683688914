/*
 * Mirrors a Java type's constants for managed code. They fall into four groups: integer codes
 * whose names end in BITMASK, lowercase key strings such as id, text, width and childviews,
 * upper-case strings whose value equals their own name, and a few language names. The BITMASK
 * codes are distinct integers from 0 to 16, and no two share a value. All of these are C# consts,
 * so the compiler copies them into every caller and reading one never calls into Java. The only
 * JNI traffic comes from Instance, class_ref and the base-class overrides, all driven by the
 * shared _members table. The metadata describes the Java side as an interface, but it is bound
 * here as a sealed class with only an internal constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Facebook.Appevents.Internal;

// Metadata.xml XPath interface reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']"
[Register ("com/facebook/appevents/internal/ViewHierarchyConstants", DoNotGenerateAcw=true)]
[Obsolete ("While this type is 'public', Google considers it internal API and reserves the right to modify or delete it in the future. Use at your own risk.", DiagnosticId="XAOBS001")]
public sealed class ViewHierarchyConstants : global::Java.Lang.Object {
	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='ADAPTER_VIEW_ITEM_BITMASK']"
	[Register ("ADAPTER_VIEW_ITEM_BITMASK")]
	public const int AdapterViewItemBitmask = 9;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='ADD_PAYMENT_INFO']"
	[Register ("ADD_PAYMENT_INFO")]
	public const string AddPaymentInfo = (string) "ADD_PAYMENT_INFO";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='ADD_TO_CART']"
	[Register ("ADD_TO_CART")]
	public const string AddToCart = (string) "ADD_TO_CART";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='ADD_TO_WISHLIST']"
	[Register ("ADD_TO_WISHLIST")]
	public const string AddToWishlist = (string) "ADD_TO_WISHLIST";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='BUTTON_BITMASK']"
	[Register ("BUTTON_BITMASK")]
	public const int ButtonBitmask = 2;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='BUTTON_ID']"
	[Register ("BUTTON_ID")]
	public const string ButtonId = (string) "BUTTON_ID";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='BUTTON_TEXT']"
	[Register ("BUTTON_TEXT")]
	public const string ButtonText = (string) "BUTTON_TEXT";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='CHECKBOX_BITMASK']"
	[Register ("CHECKBOX_BITMASK")]
	public const int CheckboxBitmask = 15;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='CHILDREN_VIEW_KEY']"
	[Register ("CHILDREN_VIEW_KEY")]
	public const string ChildrenViewKey = (string) "childviews";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='CLASS_NAME_KEY']"
	[Register ("CLASS_NAME_KEY")]
	public const string ClassNameKey = (string) "classname";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='CLASS_TYPE_BITMASK_KEY']"
	[Register ("CLASS_TYPE_BITMASK_KEY")]
	public const string ClassTypeBitmaskKey = (string) "classtypebitmask";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='CLICKABLE_VIEW_BITMASK']"
	[Register ("CLICKABLE_VIEW_BITMASK")]
	public const int ClickableViewBitmask = 5;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='COMPLETE_REGISTRATION']"
	[Register ("COMPLETE_REGISTRATION")]
	public const string CompleteRegistration = (string) "COMPLETE_REGISTRATION";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='DESC_KEY']"
	[Register ("DESC_KEY")]
	public const string DescKey = (string) "description";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='DIMENSION_HEIGHT_KEY']"
	[Register ("DIMENSION_HEIGHT_KEY")]
	public const string DimensionHeightKey = (string) "height";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='DIMENSION_KEY']"
	[Register ("DIMENSION_KEY")]
	public const string DimensionKey = (string) "dimension";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='DIMENSION_LEFT_KEY']"
	[Register ("DIMENSION_LEFT_KEY")]
	public const string DimensionLeftKey = (string) "left";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='DIMENSION_SCROLL_X_KEY']"
	[Register ("DIMENSION_SCROLL_X_KEY")]
	public const string DimensionScrollXKey = (string) "scrollx";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='DIMENSION_SCROLL_Y_KEY']"
	[Register ("DIMENSION_SCROLL_Y_KEY")]
	public const string DimensionScrollYKey = (string) "scrolly";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='DIMENSION_TOP_KEY']"
	[Register ("DIMENSION_TOP_KEY")]
	public const string DimensionTopKey = (string) "top";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='DIMENSION_VISIBILITY_KEY']"
	[Register ("DIMENSION_VISIBILITY_KEY")]
	public const string DimensionVisibilityKey = (string) "visibility";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='DIMENSION_WIDTH_KEY']"
	[Register ("DIMENSION_WIDTH_KEY")]
	public const string DimensionWidthKey = (string) "width";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='ENGLISH']"
	[Register ("ENGLISH")]
	public const string English = (string) "ENGLISH";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='GERMAN']"
	[Register ("GERMAN")]
	public const string German = (string) "GERMAN";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='HINT_KEY']"
	[Register ("HINT_KEY")]
	public const string HintKey = (string) "hint";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='ICON_BITMAP']"
	[Register ("ICON_BITMAP")]
	public const string IconBitmap = (string) "icon_image";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='ID_KEY']"
	[Register ("ID_KEY")]
	public const string IdKey = (string) "id";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='IMAGEVIEW_BITMASK']"
	[Register ("IMAGEVIEW_BITMASK")]
	public const int ImageviewBitmask = 1;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='INITIATE_CHECKOUT']"
	[Register ("INITIATE_CHECKOUT")]
	public const string InitiateCheckout = (string) "INITIATE_CHECKOUT";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='INPUT_BITMASK']"
	[Register ("INPUT_BITMASK")]
	public const int InputBitmask = 11;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='INPUT_TYPE_KEY']"
	[Register ("INPUT_TYPE_KEY")]
	public const string InputTypeKey = (string) "inputtype";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='IS_INTERACTED_KEY']"
	[Register ("IS_INTERACTED_KEY")]
	public const string IsInteractedKey = (string) "is_interacted";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='IS_USER_INPUT_KEY']"
	[Register ("IS_USER_INPUT_KEY")]
	public const string IsUserInputKey = (string) "is_user_input";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='JAPANESE']"
	[Register ("JAPANESE")]
	public const string Japanese = (string) "JAPANESE";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='LABEL_BITMASK']"
	[Register ("LABEL_BITMASK")]
	public const int LabelBitmask = 10;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='LEAD']"
	[Register ("LEAD")]
	public const string Lead = (string) "LEAD";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='PAGE_TITLE']"
	[Register ("PAGE_TITLE")]
	public const string PageTitle = (string) "PAGE_TITLE";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='PICKER_BITMASK']"
	[Register ("PICKER_BITMASK")]
	public const int PickerBitmask = 12;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='PURCHASE']"
	[Register ("PURCHASE")]
	public const string Purchase = (string) "PURCHASE";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='RADIO_GROUP_BITMASK']"
	[Register ("RADIO_GROUP_BITMASK")]
	public const int RadioGroupBitmask = 14;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='RATINGBAR_BITMASK']"
	[Register ("RATINGBAR_BITMASK")]
	public const int RatingbarBitmask = 16;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='REACT_NATIVE_BUTTON_BITMASK']"
	[Register ("REACT_NATIVE_BUTTON_BITMASK")]
	public const int ReactNativeButtonBitmask = 6;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='RESOLVED_DOCUMENT_LINK']"
	[Register ("RESOLVED_DOCUMENT_LINK")]
	public const string ResolvedDocumentLink = (string) "RESOLVED_DOCUMENT_LINK";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='SCREEN_NAME_KEY']"
	[Register ("SCREEN_NAME_KEY")]
	public const string ScreenNameKey = (string) "screenname";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='SEARCH']"
	[Register ("SEARCH")]
	public const string Search = (string) "SEARCH";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='SPANISH']"
	[Register ("SPANISH")]
	public const string Spanish = (string) "SPANISH";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='SWITCH_BITMASK']"
	[Register ("SWITCH_BITMASK")]
	public const int SwitchBitmask = 13;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='TAG_KEY']"
	[Register ("TAG_KEY")]
	public const string TagKey = (string) "tag";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='TEXTVIEW_BITMASK']"
	[Register ("TEXTVIEW_BITMASK")]
	public const int TextviewBitmask = 0;

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='TEXT_IS_BOLD']"
	[Register ("TEXT_IS_BOLD")]
	public const string TextIsBold = (string) "is_bold";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='TEXT_IS_ITALIC']"
	[Register ("TEXT_IS_ITALIC")]
	public const string TextIsItalic = (string) "is_italic";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='TEXT_KEY']"
	[Register ("TEXT_KEY")]
	public const string TextKey = (string) "text";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='TEXT_SIZE']"
	[Register ("TEXT_SIZE")]
	public const string TextSize = (string) "font_size";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='TEXT_STYLE']"
	[Register ("TEXT_STYLE")]
	public const string TextStyle = (string) "text_style";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='VIEW_CONTENT']"
	[Register ("VIEW_CONTENT")]
	public const string ViewContent = (string) "VIEW_CONTENT";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='VIEW_KEY']"
	[Register ("VIEW_KEY")]
	public const string ViewKey = (string) "view";

	// Metadata.xml XPath field reference: path="/api/package[@name='com.facebook.appevents.internal']/interface[@name='ViewHierarchyConstants']/field[@name='INSTANCE']"
	[Register ("INSTANCE")]
	public static global::Com.Facebook.Appevents.Internal.ViewHierarchyConstants Instance {
		// Like every member here that needs Java, the getter goes through _members. The read is
		// repeated on every access, and nothing is stored in a managed field.
		get {
			// The key names the INSTANCE field and its JNI type, an object of this same Java type,
			// so the descriptor, the property type and the generic argument to GetObject all have
			// to agree. With TransferLocalRef, the local reference returned by GetObjectValue
			// becomes owned by GetObject and is released once it is wrapped. If the Java object
			// already has a managed wrapper, that wrapper is returned rather than a second one.
			return global::Java.Lang.Object.GetObject<global::Com.Facebook.Appevents.Internal.ViewHierarchyConstants> (_members.StaticFields.GetObjectValue ("INSTANCE.Lcom/facebook/appevents/internal/ViewHierarchyConstants;").Handle, JniHandleOwnership.TransferLocalRef);
		}
	}

	/// <summary>
	/// Gives code in this assembly the JNI class handle for this Java type. new hides the
	/// Java.Lang.Object member of the same name, so each binding level reports its own class.
	/// </summary>
	internal static new IntPtr class_ref {
		get {
			// The handle is resolved from the class name passed to _members and stays owned by
			// that table, so treat it as borrowed and never release it.
			return _members.JniPeerType.PeerReference.Handle;
		}
	}

	[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "This getter is only called if you already have an instance you're using, which means the type hasn't been trimmed.")]
	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		// Java.Lang.Object routes its own JNI work through this property. Returning the static
		// _members makes every wrapper share one lookup table tied to
		// com/facebook/appevents/internal/ViewHierarchyConstants.
		get { return _members; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override IntPtr ThresholdClass {
		// Both threshold members are read from _members rather than hard-coded, so they cannot
		// drift from the class name and the typeof(ViewHierarchyConstants) used to build it.
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override global::System.Type ThresholdType {
		// ManagedPeerType returns typeof(ViewHierarchyConstants). Since the class is sealed, no
		// managed subclass can report a different runtime type.
		get { return _members.ManagedPeerType; }
	}

	/// <summary>
	/// The runtime calls this when wrapping a Java reference, for instance from Instance through
	/// GetObject. The transfer flag decides whether the new wrapper takes ownership of
	/// javaReference, duplicates it or leaves it with the caller. Only code in this assembly can
	/// call it, and with no public constructor the binding offers no way to create a new Java
	/// object of this type.
	/// </summary>
	internal ViewHierarchyConstants (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	/// <summary>
	/// Set by the type's static initialiser before any static getter above uses it. XAPeerMembers
	/// pairs the JNI class name with the managed type, so a wrong name shows up as a lookup failure
	/// on the first Java access, not at compile time. Code that only reads the consts never runs
	/// this initialiser, because their values are copied into the calling code.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("com/facebook/appevents/internal/ViewHierarchyConstants", typeof (ViewHierarchyConstants));
}
