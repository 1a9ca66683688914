/*
 * Drives the account tab: it fills the page widget with version, cart count, session and
 * notification permission, then stays pending until the tab state's result completes. Button
 * handlers on the page call back into this controller, which tracks an event and completes the
 * state with a navigation target, opens a browser, or changes the session. Sign-out and account
 * deletion share the same teardown of session, cookies and Facebook login before marking the page
 * signed out.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Misalio;
using Misalio.Model;
using static Misalio.Storyboards.MainStoryboardTemplate2;
using Services;

namespace CalroVio.NewPages
{
	class MyAccountPageController : DefaultPageControllerBase
	{
		private readonly TorlaToContainer _servicesContainer;
		private readonly SessionManager _sessionManager;
		private readonly TrackerComponent _tracker;
		private readonly RemindAboutAbandonedCartFeature _remindAboutAbandoned;
		private readonly MyAccountPageWidget _page;

		/// <summary>
		/// Set by RunAsync; handlers use null-conditional calls, so an action before the first run
		/// does nothing.
		/// </summary>
		private ProfileTabState _state;

		public override DefaultPageWidgetBase Page => _page;

		public MyAccountPageController(TorlaToContainer servicesContainer, SessionManager sessionManager, TrackerComponent tracker, RemindAboutAbandonedCartFeature remindAboutAbandoned)
		{
			_servicesContainer = servicesContainer;
			_sessionManager = sessionManager;
			_tracker = tracker;
			_remindAboutAbandoned = remindAboutAbandoned;
			// The delete-account option is offered only on iOS.
			_page = new MyAccountPageWidget(servicesContainer)
			{
				Listener = this,
				IsDeleteAccountAvailable = MisalioDevice.RuntimePlatform == MisalioDevice.PlatformId.iOS
			};
		}

		public async Task RunAsync(ProfileTabState state)
		{
			_state = state;

			_page.Loading = true;
			_page.NeedRequestNotifications = false;

			_page.Version = GetVersion();
			_page.CartInfo = CartUtils.GetTotalQuantity(_servicesContainer.Cart);
			// The stored session is shown at once, then replaced by the validated session once the
			// await returns.
			_page.SetSession(_sessionManager.CurrentSession);
			_page.SetSession(await _sessionManager.GetValidSessionAsync());
			INotificationService push = _servicesContainer.Notifications;
			_page.NeedRequestNotifications = !await push.HasPermissionAsync();
			_page.Loading = false;

			// Keeps the run pending until the state's result task completes.
			await state.GetResult();
		}

		public override bool HardwareClose()
		{
			// Closing via hardware completes the state with the camera target, as OpenCamera does.
			_state.CompleteWithOpenCamera();
			return true;
		}

		private string GetVersion()
		{
			string version = _servicesContainer.PlatformInfo.GetAppVersion();

			version = FixVersion(version);

			if (MisalioDevice.RuntimePlatform == MisalioDevice.PlatformId.Amazon)
			{
				version += "a";
			}

			// Any API host other than the one compared here is shown in brackets before the
			// number, e.g. [host] 1.2.3a on Amazon.
			if (MisalioApi.Host != "misalio.com")
			{
				version = $"[{MisalioApi.Host}] {version}";
			}

			return "Version " + version;
		}

		/// <summary>
		/// Keeps only the numeric dot parts and moves the largest to the end: 3.1.2 becomes 1.2.3,
		/// 1.2.beta becomes 1.2, and with a tie only the first copy moves, so 2.0.2 becomes 0.2.2.
		/// A version with no numeric part is returned unchanged.
		/// </summary>
		private static string FixVersion(string version)
		{
			List<int> parts = version
				.Split('.')
				.Where(it => int.TryParse(it, out _))
				.Select(it => int.Parse(it))
				.ToList();

			if (parts.Count == 0)
				return version;

			var max = parts.Max();
			parts.Remove(max);
			parts.Add(max);

			return string.Join('.', parts);
		}

		public void OpenCart() => _state?.CompleteWithOpenCart();
		public void OpenCamera() => _state?.CompleteWithOpenCamera();

		internal void SignIn()
		{
			WithCheckInternet(() =>
			{
				_state?.CompleteWithOpenLogin();
			});
		}

		internal void OpenTransactionHistory()
		{
			_tracker.TrackEvent("TransactionHistoryPressed");
			WithCheckInternet(() =>
			{
				_state?.CompleteWithOpenHistory();
			});
		}

		internal void OpenMyOrders()
		{
			_tracker.TrackEvent("MyOrdersPressed");
			WithCheckInternet(() =>
			{
				_state?.CompleteWithOpenMyOrders();
			});
		}

		internal void OpenFAQ()
		{
			_tracker.TrackEvent("FAQPressed");
			WithCheckInternet(() =>
			{
				_state?.CompleteWithOpenUserGuide();
			});
		}

		internal void ContactUs()
		{
			_tracker.TrackEvent("ContactUsPressed");
			WithCheckInternet(() =>
			{
				_state?.CompleteWithOpenContacts();
			});
		}

		internal void PrivacyPolicy()
		{
			_tracker.TrackEvent("PrivacyPolicy");
			WithCheckInternet(() =>
			{
				_state?.CompleteWithOpenPrivacyPolicy();
			});
		}

		internal void TermsAndCondition()
		{
			_tracker.TrackEvent("TCPressed");
			WithCheckInternet(() =>
			{
				_state?.CompleteWithOpenTerms();
			});
		}

		internal void ChangePassword()
		{
			_tracker.TrackEvent("ChangePasswordPressed");
			// The path is turned into a full URL by the session manager before the browser opens.
			var url = _sessionManager.AuthorizeWebUrl("/user/account/edit#change_password");
			_servicesContainer.ExternalApp.OpenBrowser(url);
		}

		internal void SignOut()
		{
			_tracker.TrackEvent("SignOutPressed");
			_sessionManager.LogOut();
			_servicesContainer.SystemActions.ClearCookies();
			_servicesContainer.FacebookSdk?.Logout();
			_page.IsSignedIn.Value = false;
		}

		internal async void DeleteAccount()
		{
			var title = "Are you sure you want to delete account? Your account with MISALIO and all your data will be deleted!";
			var button = "Delete anyway";
			var cancel = "Cancel";
			// Nothing happens unless the alert result is true; the event is tracked only after
			// that.
			var result = await _servicesContainer.Alert.DisplayAlert("Delete account", title, button, cancel);
			if (result)
			{
				_tracker.TrackEvent("DeleteAccountPressed");

				// The delete request is sent with the current session before LogOut runs, then the
				// same teardown as SignOut follows.
				await MisalioApi.DeleteAccount(_sessionManager.CurrentSession);
				_sessionManager.LogOut();
				_servicesContainer.SystemActions.ClearCookies();
				_servicesContainer.FacebookSdk?.Logout();
				_page.IsSignedIn.Value = false;
			}
		}

		internal async void RequestNotifications()
		{
			INotificationService push = _servicesContainer.Notifications;
			// When the permission prompt cannot be shown, the user is sent to the system settings
			// app instead.
			if (await push.CanRequestPermissionAsync())
			{
				await push.RequestPermissionAsync();
			}
			else
			{
				_servicesContainer.SystemActions.OpenSystemSettingsApp();
			}
		}

		internal void SendTestReminder()
		{
			INotificationService push = _servicesContainer.Notifications;

			// Schedules one notification 30 seconds from now with a single data pair,
			// reminder_action set to cart_abandoned.
			push.Schedule(new LocalNotificationRequest(
				"test_local_notification",
				"Test local notification",
				"Local notification for test 'cart_abandoned'",
				DateTimeOffset.Now.AddSeconds(30),
				[
					("reminder_action", "cart_abandoned")
				]));
		}
	}
}
