/*
 * Signs the user in with the Facebook SDK and returns a profile built from the access token and a
 * Graph "me" request. Login awaits the current activity, logs out any earlier session, and
 * forwards activity results to LoginManager while it waits on a callback proxy. Names missing from
 * the Graph response are filled from the SDK's current profile, which is polled. Any failure goes
 * through OnError, which throws in dev builds and otherwise logs, after which Login returns null.
 * The class can also check whether any listed Facebook package has a launch intent.
 */
using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Com.Facebook;
using Com.Facebook.Login;

namespace Services {
	[SupportedOSPlatform("android")]
	public class FacebookSdkService : IFacebookSdkService {
		private static readonly Logger Log = TorlaToLoggerBuilder.Get();
		private readonly AndroidAppLifecycleService _lifecycleService;
		private readonly bool _isDevBuild;

		public FacebookSdkService(AndroidAppLifecycleService lifecycleService, bool isDevBuild) {
			_lifecycleService = lifecycleService;
			_isDevBuild = isDevBuild;
		}

		/// <summary>
		/// A cancelled or failed login surfaces as an exception from the awaited proxy task, so it
		/// reaches the catch block and OnError.
		/// </summary>
		public async Task<FacebookUserProfile> Login() {
			var activity = await _lifecycleService.GetActivityAsync();
			
			// Clears any previous session before a new login starts.
			await Logout();
			var facebookCallbackProxy = new FacebookCallbackProxy();
			Action<int, Result, Intent> onActivityResult = (requestCode, resultCode, data) => {
				LoginManager.Instance.OnActivityResult((int) resultCode, data, facebookCallbackProxy);
			};
			Java.Lang.Object loginObj;

			try {
				// Attached before LogIn so the activity result carrying the login outcome reaches
				// LoginManager; the finally block detaches it on every path.
				_lifecycleService.ActivityResultEvent += onActivityResult;

				var loginConfiguration = new LoginConfiguration(new [] { "email" });
				LoginManager.Instance.LogIn(activity, loginConfiguration);
				loginObj = await facebookCallbackProxy.Task;
			}
			catch (Exception e) {
				OnError($"Login:{e}");
				return null;
			}
			finally {
				_lifecycleService.ActivityResultEvent -= onActivityResult;
			}

			// OnSuccess can deliver any Java object; only a LoginResult carries the access token
			// needed below.
			if (!(loginObj is LoginResult login)) {
				OnError($"loginObj is not LoginResult | {loginObj}");
				return null;
			}

			var appId = login.AccessToken.ApplicationId;
			var token = login.AccessToken.Token;

			var recvParams = new Bundle();
			recvParams.PutString("fields", "id,name,link,email,picture,first_name,last_name");

			var graphRequestCallback = new GraphRequestCallbackProxy();
			var requestMe = GraphRequest.NewMeRequest(login.AccessToken, graphRequestCallback);
			requestMe.Parameters = recvParams;
			// ExecuteAndWait blocks, so it is moved off the calling thread.
			var response = await Task.Run(() => requestMe.ExecuteAndWait());
			Log.Info(response.RawResponse);
			var obj = graphRequestCallback.Response?.JSONObject;
			// A missing JSON body counts as a failed request, and the raw response is put in the
			// error.
			if (obj == null) {
				OnError($"Graph request failed | {response?.RawResponse}");
				return null;
			}

			string id = obj.OptString("id", null);
			var email = obj.OptString("email", null);
			var firstName = obj.OptString("first_name", null);
			var lastName = obj.OptString("last_name", null);
			// Email may stay null; the id and names fall back to the current profile, and only the
			// fields still null are taken from it.
			if (id == null || firstName == null || lastName == null) {
				var profile = await GetProfileAsync(5, 400);
				if (profile != null) {
					Log.Info($"profile:{profile.Id}, {profile.FirstName}, {profile.LastName}");
					id ??= profile.Id;
					firstName ??= profile.FirstName;
					lastName ??= profile.LastName;
				}
				else {
					OnError("Profile.CurrentProfile is null");
					return null;
				}
			}

			return new FacebookUserProfile(id, appId, token, email, firstName, lastName);
		}

		/// <summary>
		/// Logs out up to twice, stopping once a profile refetch returns none; errors are logged,
		/// never thrown.
		/// </summary>
		public async Task Logout() {
			try {
				for (var retry = 0; retry < 2; retry++) {
					LoginManager.Instance.LogOut();
					var profile = await GetProfileAsync();
					if (profile == null) {
						break;
					}
				}
			}
			catch (Exception e) {
				Log.Error(e);
			}
		}

		/// <summary>
		/// Makes at most `retries` fetches with `delay` ms between them; (5, 400) means up to 5
		/// fetches and 1600 ms of waiting. A value of 0 or 1 still fetches once.
		/// </summary>
		private async Task<Profile> GetProfileAsync(int retries, int delay) {
			while (true) {
				var profile = await GetProfileAsync();
				if (profile != null) {
					return profile;
				}

				retries--;
				if (retries <= 0) {
					return null;
				}

				await Task.Delay(delay);
			}
		}

		private async Task<Profile> GetProfileAsync() {
			await Task.Run(() => { Profile.FetchProfileForCurrentAccessToken(); });
			return Profile.CurrentProfile;
		}

		/// <summary>
		/// Dev builds fail loudly with an exception; other builds only log, and the caller then
		/// returns null.
		/// </summary>
		private void OnError(string error) {
			if (_isDevBuild) {
				throw new Exception(error);
			}
			else {
				Log.Error(error);
			}
		}

		public bool IsAppInstalled() {
			var packageNames = new[] {
				"com.facebook.katana",
				"com.facebook.orca",
				"com.example.facebook",
				"com.facebook.android",
			};

			foreach (var it in packageNames) {
				if (IsPackageInstalled(it)) return true;
			}

			return false;
		}

		/// <summary>
		/// The launch intent is the test, so an installed package with no launcher activity counts
		/// as absent; lookup errors are logged and give false.
		/// </summary>
		public bool IsPackageInstalled(string packageName) {
			try {
				var appIntent = _lifecycleService.Activity.PackageManager.GetLaunchIntentForPackage(packageName);
				if (appIntent != null) return true;
			}
			catch (Exception e) {
				Log.Warn(e);
			}

			return false;
		}

		/// <summary>
		/// Keeps the Graph callback's arguments so Login can read the response after the request
		/// returns.
		/// </summary>
		private class GraphRequestCallbackProxy : Java.Lang.Object, GraphRequest.IGraphJSONObjectCallback {
			public Org.Json.JSONObject Object { get; private set; }
			public GraphResponse Response { get; private set; }

			public void OnCompleted(Org.Json.JSONObject obj, GraphResponse response) {
				Object = obj;
				Response = response;
			}
		}

		/// <summary>
		/// Turns the SDK login callbacks into a Task: cancel cancels it, error faults it, success
		/// completes it. The Try methods ignore any callback after the first.
		/// </summary>
		private class FacebookCallbackProxy : Java.Lang.Object, IFacebookCallback {
			private readonly TaskCompletionSource<Java.Lang.Object> _tcs =
				new TaskCompletionSource<Java.Lang.Object>();

			public Task<Java.Lang.Object> Task => _tcs.Task;

			public void OnCancel() {
				_tcs.TrySetCanceled();
			}

			public void OnError(FacebookException error) {
				_tcs.TrySetException(error);
			}

			public void OnSuccess(Java.Lang.Object result) {
				_tcs.TrySetResult(result);
			}
		}
	}
}
