/*
 * Signs the user in with Google through an API client that is built lazily. A silent sign-in is
 * tried first, and the interactive sign-in activity is the fallback; that activity's result
 * arrives through a callback registered with the lifecycle service. Concurrent SignIn calls share
 * one pending completion, guarded by a lock. The outcome is stored in _googleSignInResult, which
 * GetProfile reads to build a user profile or raise an error. Failure status text can be turned
 * into readable messages using a fixed table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common.Apis;
using Utils;

namespace Services {
	public class GoogleHelperService : IGoogleHelperService {
		private Activity Activity => _lifecycleService.Activity;
		private readonly object _locker = new object();
		private readonly AndroidAppLifecycleService _lifecycleService;
		private GoogleApiClient _client;
		/// <summary>
		/// Request code returned when the constructor registers the result callback; it links
		/// StartActivityForResult to OnSignInActionForResult.
		/// </summary>
		private readonly int REQUEST_CODE_SIGN_IN;
		private GoogleSignInResult _googleSignInResult;
		/// <summary>
		/// Non-null while a sign-in is pending; later callers await it instead of starting another.
		/// </summary>
		private TaskCompletionSource<object> _signInCompletion;

		public GoogleHelperService(AndroidAppLifecycleService lifecycleService) {
			_lifecycleService = lifecycleService;
			REQUEST_CODE_SIGN_IN = lifecycleService.RegisterActionForResult(OnSignInActionForResult);
		}

		/// <summary>
		/// The returned task only completes with null or is cancelled; the actual outcome is read
		/// from _googleSignInResult.
		/// </summary>
		public async Task<object> SignIn() {
			TaskCompletionSource<object> task = null;
			lock (_locker) {
				// The client is built on first use and reused afterwards, always under the lock.
				if (_client == null) {
					var options = new GoogleSignInOptions.Builder()
						.RequestProfile()
						.RequestId()
						.RequestEmail()
						.Build();

					_client = new GoogleApiClient.Builder(Activity)
						.AddApi(Auth.GOOGLE_SIGN_IN_API, options)
						.Build();
				}

				if (_signInCompletion == null) {
					_signInCompletion = new TaskCompletionSource<object>();
				}
				else {
					task = _signInCompletion;
				}
			}

			// A second caller waits on the first caller's pending sign-in rather than starting a
			// new one.
			if (task != null) {
				return await task.Task;
			}

			try {
				var opr = Auth.GoogleSignInApi.SilentSignIn(_client);
				// A silent sign-in that is already done completes at once; otherwise the
				// interactive activity starts, and completion comes later from
				// OnSignInActionForResult.
				if (opr.IsDone) {
					_googleSignInResult = opr.Get() as GoogleSignInResult;
					_signInCompletion.TrySetResult(null);
				}
				else {
					var signInIntent = Auth.GoogleSignInApi.GetSignInIntent(_client);
					Activity.StartActivityForResult(signInIntent, REQUEST_CODE_SIGN_IN);
				}

				return await _signInCompletion.Task;
			}
			finally {
				// Always clears the pending completion so the next call starts afresh.
				// TrySetCanceled does nothing if the task already completed; otherwise it cancels
				// every waiter sharing it.
				lock (_locker) {
					if (_signInCompletion != null) {
						_signInCompletion.TrySetCanceled();
						_signInCompletion = null;
					}
				}
			}
		}

		/// <summary>
		/// Ok stores the parsed result and Canceled clears it; both complete the pending sign-in
		/// normally, so a user cancel makes GetProfile return null. Any other code cancels the
		/// wait.
		/// </summary>
		private void OnSignInActionForResult(Result resultCode, Intent data) {
			switch (resultCode) {
				case Result.Ok:
					_googleSignInResult = Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
					_signInCompletion.TrySetResult(null);
					break;

				case Result.Canceled:
					_googleSignInResult = null;
					_signInCompletion.TrySetResult(null);
					break;

				default:
					_signInCompletion.TrySetCanceled();
					break;
			}
		}

		/// <summary>
		/// Signs in first when there is no client or it is not connected. Returns null when there
		/// is no stored result, for example after a user cancel, and throws with the status message
		/// when sign-in failed.
		/// </summary>
		public async Task<GoogleHelperUserProfile> GetProfile() {
			if (_client == null || !_client.IsConnected) {
				var error = await SignIn();
				if (error != null) {
					throw new Exception(ExtractGoogleMessage(error));
				}
			}

			if (_googleSignInResult == null) return null;

			if (!_googleSignInResult.IsSuccess) {
				throw new Exception(_googleSignInResult.Status.StatusMessage);
			}

			var account = _googleSignInResult.SignInAccount;

			return new GoogleHelperUserProfile() {
				GoogleId = account?.Id,
				Email = account?.Email,
				FirstName = account?.GivenName,
				LastName = account?.FamilyName,
			};
		}


		/// <summary>
		/// Maps status code names to readable text; ExtractGoogleMessage searches a status string
		/// for these keys.
		/// </summary>
		static Dictionary<string, string> messages = new Dictionary<string, string> {
			{"API_UNAVAILABLE", "One of the API components you attempted to connect to is not available."},
			{"CANCELED", "The connection was canceled."},
			{"DEVELOPER_ERROR", "The application is misconfigured."},
			{"DRIVE_EXTERNAL_STORAGE_REQUIRED", "This constant was deprecated. External storage is no longer required."},
			{"INTERNAL_ERROR", "An internal error occurred."},
			{"INTERRUPTED", "An interrupt occurred while waiting for the connection complete."},
			{"INVALID_ACCOUNT", "The client attempted to connect to the service with an invalid account name specified."},
			{"LICENSE_CHECK_FAILED", "The application is not licensed to the user."},
			{"NETWORK_ERROR", "A network error occurred."},
			{"RESOLUTION_REQUIRED", "Completing the connection requires some form of resolution."},
			{"RESTRICTED_PROFILE", "The current user profile is restricted and cannot use authenticated features."},
			{"SERVICE_DISABLED", "The installed version of Google Play services has been disabled on this device."},
			{"SERVICE_INVALID", "The version of the Google Play services installed on this device is not authentic."},
			{"SERVICE_MISSING", "Google Play services is missing on this device."},
			{"SERVICE_MISSING_PERMISSION", "Google Play service doesn't have one or more required permissions."},
			{"SERVICE_UPDATING", "Google Play service is currently being updated on this device."},
			{"SERVICE_VERSION_UPDATE_REQUIRED", "The installed version of Google Play services is out of date."},
			{"SIGN_IN_FAILED", "The client attempted to connect to the service but the user is not signed in."},
			{"SIGN_IN_REQUIRED", "The client attempted to connect to the service but the user is not signed in."},
			{"SUCCESS", "The connection was successful."},
			{"TIMEOUT", "The timeout was exceeded while waiting for the connection to complete."},
		};

		/// <summary>
		/// Collects the message for every key that appears as "statusCode=NAME," and joins them
		/// with newlines. The trailing comma keeps SERVICE_MISSING from matching inside
		/// "statusCode=SERVICE_MISSING_PERMISSION,".
		/// </summary>
		private string ExtractGoogleMessage(object error) {
			var status = error?.ToString() ?? "";
			  
			return messages.Keys
					.Where(it => status.Contains($"statusCode={it},"))
					.Select(it => messages[it])
					.JoinStrings("\n")
				;
		}
	}
}
