// Stand-in for the SDKs the app binds: Google Play services sign-in, the Facebook SDK (with
// Org.Json) and AppsFlyer. Sign-in answers with the one account named in the settings
// GOOGLE_ACCOUNT and FACEBOOK_ACCOUNT ("id,email,first name,last name"), or as cancelled when none
// is set; AppsFlyer keeps the events it is given.
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
    }

    public class Status(string? statusMessage) : Java.Lang.Object
    {
        public string? StatusMessage => statusMessage;
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        /// <summary>
        /// Always false, even after Build, unlike Play services, where a client reports true once
        /// it has connected.
        /// </summary>
        public bool IsConnected => false;

        public class Builder(Context context) : Java.Lang.Object
        {
            /// <summary>
            /// The API and its options are ignored here, so Build gives the same kind of client
            /// whatever was added.
            /// </summary>
            public Builder AddApi(Api api, Java.Lang.Object options) => this;

            public GoogleApiClient Build() => new();
        }
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public class GoogleSignInOptions : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder RequestProfile() => this;
            public Builder RequestId() => this;
            public Builder RequestEmail() => this;
            public GoogleSignInOptions Build() => new();
        }
    }

    public class GoogleSignInAccount(string id, string email, string givenName, string familyName) : Java.Lang.Object
    {
        public string? Id => id;
        public string? Email => email;
        public string? GivenName => givenName;
        public string? FamilyName => familyName;
    }

    public class GoogleSignInResult(GoogleSignInAccount? account) : Java.Lang.Object
    {
        public bool IsSuccess => account != null;
        public GoogleSignInAccount? SignInAccount => account;
        public Common.Apis.Status Status => new(account == null ? "statusCode=SIGN_IN_REQUIRED, resolution=null" : "statusCode=SUCCESS, resolution=null");
    }
}

namespace Android.Gms.Auth.Api
{
    using Android.Gms.Auth.Api.SignIn;
    using Android.Gms.Common.Apis;

    public static class Auth
    {
        public static readonly Api GOOGLE_SIGN_IN_API = new();

        public static IGoogleSignInApi GoogleSignInApi { get; } = new SignInApi();

        private class SignInApi : Java.Lang.Object, IGoogleSignInApi
        {
            /// <summary>
            /// Never done at once: the user picks the account on the sign-in screen.
            /// </summary>
            public IOptionalPendingResult SilentSignIn(GoogleApiClient client) => new Pending();

            public Intent GetSignInIntent(GoogleApiClient client) => new(Accounts.GoogleSignInAction);

            /// <summary>
            /// The intent's data is ignored: the account comes from the GOOGLE_ACCOUNT setting,
            /// whereas Play services reads the result from the intent.
            /// </summary>
            public GoogleSignInResult GetSignInResultFromIntent(Intent? data)
                => new(Accounts.Google is { } a ? new GoogleSignInAccount(a.Id, a.Email, a.FirstName, a.LastName) : null);
        }

        private class Pending : Java.Lang.Object, IOptionalPendingResult
        {
            public bool IsDone => false;
            public Java.Lang.Object? Get() => null;
        }
    }

    public interface IGoogleSignInApi
    {
        IOptionalPendingResult SilentSignIn(GoogleApiClient client);
        Intent GetSignInIntent(GoogleApiClient client);
        GoogleSignInResult GetSignInResultFromIntent(Intent? data);
    }

    public interface IOptionalPendingResult
    {
        bool IsDone { get; }
        Java.Lang.Object? Get();
    }
}

namespace Android.App
{
    /// <summary>
    /// The accounts the sign-in screens answer with, from the settings.
    /// </summary>
    public static class Accounts
    {
        public const string GoogleSignInAction = "com.google.android.gms.auth.GOOGLE_SIGN_IN";
        public const string FacebookLoginAction = "com.facebook.FacebookActivity";

        public static (string Id, string Email, string FirstName, string LastName)? Google => Read("GOOGLE_ACCOUNT");
        public static (string Id, string Email, string FirstName, string LastName)? Facebook => Read("FACEBOOK_ACCOUNT");

        private static (string, string, string, string)? Read(string setting)
            => Environment.GetEnvironmentVariable(setting)?.Split(',') is { Length: 4 } p ? (p[0], p[1], p[2], p[3]) : null;

        /// <summary>
        /// The answer of a sign-in screen the app started: OK with the account, or cancelled.
        /// </summary>
        internal static Result? ResultFor(Intent intent) => intent.Action switch
        {
            GoogleSignInAction => Google != null ? Result.Ok : Result.Canceled,
            FacebookLoginAction => Facebook != null ? Result.Ok : Result.Canceled,
            _ => null
        };
    }
}

namespace Com.Facebook
{
    public class FacebookException(string message) : Java.Lang.RuntimeException(message)
    {
    }

    public interface IFacebookCallback
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public class AccessToken(string token, string applicationId, string userId) : Java.Lang.Object
    {
        public string Token => token;
        public string ApplicationId => applicationId;
        public string UserId => userId;
    }

    public class AuthenticationToken : Java.Lang.Object
    {
    }

    public class Profile(string id, string firstName, string lastName) : Java.Lang.Object
    {
        public string? Id => id;
        public string? FirstName => firstName;
        public string? LastName => lastName;

        public static Profile? CurrentProfile { get; internal set; }

        /// <summary>
        /// Sets the profile at once, with no network call, unlike the Facebook SDK, which fetches
        /// it asynchronously.
        /// </summary>
        public static void FetchProfileForCurrentAccessToken()
        {
            if (Login.LoginManager.CurrentToken != null && Accounts.Facebook is { } a)
                CurrentProfile = new Profile(a.Id, a.FirstName, a.LastName);
        }
    }

    public class GraphResponse(Org.Json.JSONObject? json, string raw) : Java.Lang.Object
    {
        public Org.Json.JSONObject? JSONObject => json;
        public string RawResponse => raw;
    }

    public class GraphRequest : Java.Lang.Object
    {
        private readonly AccessToken _token;
        private readonly IGraphJSONObjectCallback _callback;

        private GraphRequest(AccessToken token, IGraphJSONObjectCallback callback) => (_token, _callback) = (token, callback);

        /// <summary>
        /// Ignored by ExecuteAndWait, which answers with all four fields whatever fields are asked
        /// for, unlike the Graph API, which returns only the fields requested.
        /// </summary>
        public Bundle? Parameters { get; set; }

        public static GraphRequest NewMeRequest(AccessToken token, IGraphJSONObjectCallback callback) => new(token, callback);

        /// <summary>
        /// The signed-in account's fields; an error answer when the token is no longer current.
        /// </summary>
        public GraphResponse ExecuteAndWait()
        {
            GraphResponse response;
            if (Login.LoginManager.CurrentToken == _token && Accounts.Facebook is { } a)
            {
                var json = new Org.Json.JSONObject(new() { ["id"] = a.Id, ["email"] = a.Email, ["first_name"] = a.FirstName, ["last_name"] = a.LastName });
                response = new GraphResponse(json, json.ToString());
            }
            else
                response = new GraphResponse(null, "{\"error\":{\"message\":\"Invalid OAuth access token.\"}}");
            _callback.OnCompleted(response.JSONObject, response);
            return response;
        }

        public interface IGraphJSONObjectCallback
        {
            void OnCompleted(Org.Json.JSONObject? obj, GraphResponse? response);
        }
    }
}

namespace Com.Facebook
{
    public interface ICallbackManager : Android.Runtime.IJavaObject
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent? data);
    }

    public interface IFacebookDialog : Android.Runtime.IJavaObject
    {
        bool CanShow(Java.Lang.Object? content);
        void RegisterCallback(ICallbackManager? callbackManager, IFacebookCallback? callback);
        void RegisterCallback(ICallbackManager? callbackManager, IFacebookCallback? callback, int requestCode);
        void Show(Java.Lang.Object? content);
    }

    public interface ILoginStatusCallback : Android.Runtime.IJavaObject
    {
        void OnCompleted(AccessToken? accessToken);
        void OnError(Java.Lang.Exception? exception);
        void OnFailure();
    }

    public class FacebookRequestError : Java.Lang.Object
    {
        public sealed class Category : Java.Lang.Enum
        {
            internal Category(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
            {
            }
        }
    }
}

namespace Com.Facebook.Internal
{
    public interface IDialogFeature : Android.Runtime.IJavaObject
    {
        string Action { get; }
        int MinVersion { get; }
    }
}

namespace Com.Facebook.Login
{
    public class LoginConfiguration(ICollection<string> permissions) : Java.Lang.Object
    {
        public ICollection<string> Permissions => permissions;
    }

    public class LoginResult(AccessToken accessToken) : Java.Lang.Object
    {
        public AccessToken AccessToken => accessToken;
        public AuthenticationToken? AuthenticationToken => null;
    }

    public class LoginManager : Java.Lang.Object
    {
        public const int RequestCode = 64206;

        public static LoginManager Instance { get; } = new();

        internal static AccessToken? CurrentToken { get; private set; }

        /// <summary>
        /// Starts the Facebook login screen; its answer comes back through OnActivityResult.
        /// </summary>
        public void LogIn(Activity activity, LoginConfiguration configuration)
            => activity.StartActivityForResult(new Intent(Accounts.FacebookLoginAction), RequestCode);

        /// <summary>
        /// The intent data is ignored: an OK result code alone, with the setting present, makes a
        /// token, whereas the Facebook SDK reads the login result from the intent.
        /// </summary>
        public bool OnActivityResult(int resultCode, Intent? data, IFacebookCallback callback)
        {
            if (resultCode == (int)Result.Ok && Accounts.Facebook is { } a)
            {
                CurrentToken = new AccessToken("fb-token-" + a.Id, "fb-app", a.Id);
                callback.OnSuccess(new LoginResult(CurrentToken));
            }
            else
                callback.OnCancel();
            return true;
        }

        public void LogOut()
        {
            CurrentToken = null;
            Profile.CurrentProfile = null;
        }
    }
}

namespace Org.Json
{
    public class JSONArray : Java.Lang.Object
    {
    }

    public class JSONObject(Dictionary<string, string?> values) : Java.Lang.Object
    {
        public string? OptString(string name, string? fallback) => values.TryGetValue(name, out var value) && value != null ? value : fallback;

        public override string ToString() => System.Text.Json.JsonSerializer.Serialize(values);
    }
}

namespace Com.Appsflyer
{
    public interface IAppsFlyerConversionListener
    {
    }

    public class AppsFlyerLib : Java.Lang.Object
    {
        public static AppsFlyerLib Instance { get; } = new();

        public readonly List<(string Name, IDictionary<string, Java.Lang.Object>? Values)> Events = new();

        /// <summary>
        /// The dev key and listener are ignored, and Start below does nothing, so no conversion
        /// data ever comes, unlike AppsFlyer.
        /// </summary>
        public AppsFlyerLib Init(string devKey, IAppsFlyerConversionListener? listener, Context context) => this;

        public void Start(Context context)
        {
        }

        public void LogEvent(Context context, string name, IDictionary<string, Java.Lang.Object>? values) => Events.Add((name, values));
    }
}
