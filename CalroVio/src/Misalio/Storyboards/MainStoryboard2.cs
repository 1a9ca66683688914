/*
 * Drives the app's screens from the hook methods of MainStoryboardTemplate2. Each override gets a
 * state object, shows a page or does background work, and ends by calling one of that state's
 * CompleteWith methods. Pages come in two kinds: view-model pages shown through View, which reuses
 * one cached page per type, and controller pages shown through ShowPageAsync, which builds a fresh
 * WidgetsHostPage each time. Sign-in hooks turn a provider profile into a Session stored by
 * SessionManager, and IsUserCompleted turns that session into CheckoutParams. SaveCheckoutParams
 * must run before the checkout hooks and WebChangePaypal, which read _checkoutParams with no null
 * check; ThankYou reads _thankYouParams, which SaveThankYouParams sets and ClearThankYouParams
 * clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Misalio.Core.Services;
using Misalio.Model;
using Misalio.Pages2;
using Microsoft.Maui.Controls;
using Services;
using Utils;
using NewPages = CalroVio.NewPages;

namespace Misalio.Storyboards
{
    internal class MainStoryboard2 : MainStoryboardTemplate2
    {
        private static readonly Logger Log = CalroVioLoggerBuilder.Get();

        /// <summary>
        /// Receives each page to show. View, ShowPageAsync and the MainPage setter all put pages on
        /// screen through this one delegate.
        /// </summary>
        private readonly Action<Page> _mainPageSetter;

        private readonly IAlertService _alertService;
        private readonly IPlatformInfo _platformInfo;
        private readonly ISystemActionsService _systemActionsService;
        private readonly IGoogleHelperService _googleHelperService;
        private readonly IAppleSignInService _appleSignInService;
        private readonly INotificationService _notificationService;
        private readonly IExternalAppService _externalAppService;
        private readonly Cfg _cfg;
        private readonly ICart _cart;
        private readonly IBookInfoService _bookInfoService;
        private readonly TrackerComponent _eventTracker;
        private readonly TorlaToContainer _servicesContainer;
        private readonly SessionManager _sessionManager;
        private readonly ReviewFeatureController _review;
        private readonly RemindAboutAbandonedCartFeature _remindAboutAbandonedCart;
        private readonly TrackCustomerIoPushNotificationController _trackCustomerIoPushNotification;
        private readonly ConsumeNotificationReactionsByTimeoutController _consumeReactionByTimeout;

        private Page MainPage
        {
            set { _mainPageSetter(value); }
        }

        /// <summary>
        /// Set by SaveCheckoutParams and read without a null check by CheckoutStep1, CheckoutStep2,
        /// both Checkout overloads and WebChangePaypal. After PayPal confirms, WebChangePaypal also
        /// replaces its Payload.
        /// </summary>
        private CheckoutParams _checkoutParams;

        /// <summary>
        /// Null until SaveThankYouParams runs, and null again after ClearThankYouParams. ThankYou
        /// closes at once when it is null.
        /// </summary>
        private ThankYouParams _thankYouParams;

        /// <summary>
        /// Holds one page per page type, filled lazily by View. The same instance is reused on
        /// every later visit and only its BindingContext changes, so state for a single visit lives
        /// in the view model, not the page.
        /// </summary>
        private readonly Dictionary<Type, Page> _pagesCache = new Dictionary<Type, Page>();

        /// <summary>
        /// Built once from the image repository and given to every WidgetsHostPage that
        /// ShowPageAsync creates.
        /// </summary>
        private readonly NewPages.MisalioTheme _theme;

        public MainStoryboard2(
            IAlertService alertService,
            IPlatformInfo platformInfo,
            ISystemActionsService systemActionsService,
            IGoogleHelperService googleHelperService,
            IAppleSignInService appleSignInService,
            INotificationService notificationService,
            IAnalyticsService analytics,
            IExternalAppService externalAppService,
            Cfg cfg,
            ICart cart,
            IBookInfoService bookInfoService,
            TorlaToContainer servicesContainer,
            Action<Page> mainPageSetter)
        {
            _alertService = alertService;
            _platformInfo = platformInfo;
            _systemActionsService = systemActionsService;
            _googleHelperService = googleHelperService;
            _appleSignInService = appleSignInService;
            _notificationService = notificationService;
            _externalAppService = externalAppService;
            _cfg = cfg;
            _cart = cart;
            _bookInfoService = bookInfoService;
            _servicesContainer = servicesContainer;
            _mainPageSetter = mainPageSetter;

            _theme = new NewPages.MisalioTheme(servicesContainer.ImageRepository);

            // Wraps the analytics service. This one instance is shared with the controllers and
            // view models below, so all tracked events go through it.
            _eventTracker = new TrackerComponent(analytics);

            // Reads and writes sessions through the container's storage. The sign-in hooks store
            // sessions through it, and IsLoggedIn and the authorized web URLs read them back.
            _sessionManager = new SessionManager(_servicesContainer.Storage);

            // Shared by the review page, the transactions-history extension and ThankYou, which
            // calls AllowReview on it.
            _review = new ReviewFeatureController(_cfg, _eventTracker);

            _remindAboutAbandonedCart = new RemindAboutAbandonedCartFeature(_servicesContainer, _eventTracker);

            _trackCustomerIoPushNotification = new TrackCustomerIoPushNotificationController(_servicesContainer);

            _consumeReactionByTimeout = new ConsumeNotificationReactionsByTimeoutController(
                _servicesContainer.Notifications);

            // Runs once per storyboard instance. On a first launch FirstRun is still true here,
            // because only IsFirstStart clears it later, so firstSession is tracked in that
            // session.
            _eventTracker.TrackEvent("sessionStarted");
            if (_cfg.FirstRun)
            {
                _eventTracker.TrackEvent("firstSession");
            }
        }

        /// <summary>
        /// Shows a view-model page. On the first call for T, createFunc builds the page and caches
        /// it; later calls reuse that page. The page is set as the main page before the new binding
        /// context is assigned. Example: two logins in one run build LoginPage2 once and bind it to
        /// two different LoginPage2ViewModel objects.
        /// </summary>
        private void View<T>(
            object bindingContext,
            Func<T> createFunc
            ) where T : Page
        {
            if (!_pagesCache.TryGetValue(typeof(T), out var page))
            {
                _pagesCache[typeof(T)] = page = (Page)createFunc();
            }

            _mainPageSetter(page);
            page.BindingContext = bindingContext;
        }

        protected override void IsFirstStart(IsFirstStartState state)
        {
            // Book preloading is started and not awaited, so that work does not delay the answer
            // to the state.
            var preloadBooksComponent = new PreloadBooksComponent(_cart, _bookInfoService);
            preloadBooksComponent.StartAsync();

            // RunNumber counts every start. FirstRun is cleared as soon as it is read as true, so
            // a later call on the same _cfg completes with no.
            _cfg.RunNumber++;
            if (_cfg.FirstRun)
            {
                _cfg.FirstRun = false;
                state.CompleteWithYes();
            }
            else
            {
                state.CompleteWithNo();
            }

            // Referrer tracking runs after the state has been completed and inside its own try. A
            // failure here is only logged and cannot change the yes or no answer.
            try
            {
                var marketRefUid = _cfg.MarketRef;
                if (marketRefUid != null)
                {
                    _eventTracker.TrackEvent(
                        "INSTALL_REFERRER", "INSTALL_REFERRER", marketRefUid);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        protected override void FirstTutorial(TutorialState state)
        {
            // The first-run tutorial shares the page and controller of the plain tutorial.
            Tutorial(state);
        }

        protected override void Tutorial(TutorialState state)
        {
            ShowPage(
                new NewPages.TutorialPageController(_servicesContainer.ImageRepository, _eventTracker),
                c => c.RunAsync(state));
        }

        protected override async void ProfileTab(ProfileTabState state)
        {
            _eventTracker.TrackEvent("MyAccountOpened");

            // The controller is built with the session manager and the abandoned-cart feature,
            // which the home page also receives.
            await ShowPageAsync(
                new NewPages.MyAccountPageController(
                    _servicesContainer,
                    _sessionManager,
                    _eventTracker,
                    _remindAboutAbandonedCart),
                c => c.RunAsync(state));
        }

        /// <summary>
        /// Shows a titled web page with no session attached. closeAction is passed to the
        /// controller's RunAsync, and the calling state finishes through it.
        /// </summary>
        private void ShowWebPage(string title, string url, Action closeAction)
        {
            ShowPage(
                new NewPages.WebPageController(
                    title,
                    _servicesContainer,
                    url),
                c => c.RunAsync(closeAction));
        }

        /// <summary>
        /// Fire-and-forget wrapper around ShowPageAsync for overrides that are not async. Because
        /// it is async void, it returns at its first await, and the caller never sees its
        /// exceptions.
        /// </summary>
        private async void ShowPage<TController>(
            TController controller,
            Func<TController, Task> runAsync)
            where TController : NewPages.DefaultPageControllerBase
        {
            await ShowPageAsync(controller, runAsync);
        }

        /// <summary>
        /// Every call builds a new WidgetsHostPage, so controller pages are never cached, unlike
        /// View. The page becomes the main page before RunAsync starts, and the returned task ends
        /// when the controller's RunAsync task ends.
        /// </summary>
        private async Task ShowPageAsync<TController>(TController controller, Func<TController, Task> runAsync)
            where TController : NewPages.DefaultPageControllerBase
        {
            var page = new WidgetsHostPage { Controller = controller, Theme = _theme };
            _mainPageSetter(page);
            page.BindingContext = controller;
            await runAsync(controller);
        }

        protected override void WebUserGuide(WebUserGuideState state)
        {
            // Static server pages are built from the API host, a page type and the mobile-app
            // flag, without AuthorizeWebUrl.
            ShowWebPage(
                "User guide",
                "https://" + MisalioApi.Host + "/api/page?type=UserGuide&is_mobile_app=true",
                state.CompleteWithClose);
        }

        protected override void WebPrivacyPolicy(WebPrivacyPolicyState state)
        {
            ShowWebPage(
                "Privacy policy",
                "https://" + MisalioApi.Host + "/api/page?type=PrivacyPolicy&is_mobile_app=true",
                state.CompleteWithClose);
        }

        protected override void BadReviewWebContacts(WebContactsState state)
        {
            // A bad review leads to the same contacts page as the regular contacts hook.
            WebContacts(state);
        }

        protected override void WebContacts(WebContactsState state)
        {
            ShowWebPage(
                "Contacts",
                "https://" + MisalioApi.Host + "/api/page?type=ContactUs&is_mobile_app=true",
                state.CompleteWithClose);
        }

        protected override async void WebTransactionsHistory(WebTransactionsHistoryState state)
        {
            // The orders URL is authorized with the stored session. The review extension lets the
            // page finish the state with a good or bad review instead of a plain close.
            var url = _sessionManager.AuthorizeWebUrl("/user/orders/buyback?is_mobile_app=true");
            var ext = new NewPages.ReviewExtensionController(
                _servicesContainer.ImageRepository,
                _review,
                state.CompleteWithReviewGood,
                state.CompleteWithReviewBad);

            await ShowPageAsync(
                new NewPages.WebPageController(
                    "Transactions History",
                    _servicesContainer,
                    url,
                    extension: ext),
                c => c.RunAsync(state.CompleteWithClose));
        }

        protected override void WebTerms(WebTermsState state)
        {
            WebTermsBase(state.CompleteWithClose);
        }

        protected override void WebCheckoutTerms(WebCheckoutTermsState state, Session arg0)
        {
            // The checkout variant keeps arg0, so closing the terms hands that session back to the
            // state.
            WebTermsBase(() => state.CompleteWithClose(arg0));
        }

        private void WebTermsBase(Action close)
        {
            ShowWebPage(
                "Terms and conditions",
                "https://" + MisalioApi.Host + "/api/page?type=TermsAndConditions&is_mobile_app=true",
                close);
        }

        protected override async void WebChangePaypal(WebChangePaypalState state)
        {
            _eventTracker.TrackEvent("WebChangePaypal");

            // The identity URL comes from the saved checkout payload and is authorized with the
            // checkout session, so this hook needs SaveCheckoutParams to have run first.
            var url = MisalioApi.AuthorizeWebUrl(_checkoutParams.Session, _checkoutParams.Payload.meta.paypalIdentityUrl + "&is_mobile_app=true");

            // Cookies are cleared before the web view opens, so the PayPal page starts without
            // cookies left from earlier visits.
            _systemActionsService.ClearCookies();

            await ShowPageAsync(
                new NewPages.WebPageController(
                    "Paypal",
                    _servicesContainer,
                    url,
                    null,
                    null,
                    async arg =>
                    {
                        // Only a navigation to the identity-processing path on a host whose name
                        // does not contain "paypal" counts as a finished change. Example: that
                        // path on the API host sets the flag and refreshes the payload, while the
                        // same path on a paypal host does nothing.
                        if (arg.Contains("/paypal/process/identity") && Uri.TryCreate(arg, UriKind.RelativeOrAbsolute, out var uri))
                        {
                            if (!uri.Host.Contains("paypal"))
                            {
                                // The PayPal method flag in _cfg is set before the delay and
                                // before the payload refresh.
                                _cfg.Checkout_IsPaypalMethod = true;
                                // Waits a second before re-validating so the server can record the
                                // new PayPal identity. The inner Action is fired and not awaited,
                                // which lets the onNavigated callback return first.
                                await Task.Delay(1000);
                                new Action(async () =>
                                {
                                    // The payload is refreshed so that Checkout reads the newly
                                    // confirmed PayPal e-mail; on failure the page closes with the
                                    // payload it had.
                                    try
                                    {
                                        _checkoutParams.Payload = await MisalioApi.ValidateUser(_checkoutParams.Session);
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Error(e);
                                    }
                                    state.CompleteWithClose();
                                })();
                            }
                        }
                    }),
                c => c.RunAsync(state.CompleteWithClose));
        }

        protected override void HomePage(HomePageState state, NotificationParams arg0)
        {
            // arg0 is ignored, so a home visit started by a notification looks the same as a
            // normal one.
            HomePage(state);
        }

        protected override async void HomePage(HomePageState state)
        {
            await ShowPageAsync(
                new NewPages.HomePageController(_servicesContainer, _remindAboutAbandonedCart, _eventTracker),
                c => c.RunAsync(state));
        }

        protected override async void CartTab(CartTabState state)
        {
            // The cart's total quantity is tracked before the page is built.
            _eventTracker.TrackEvent("CartOpened", "ItemsCount", _cart.GetTotalQuantity());

            await ShowPageAsync(
                new NewPages.CartPageController(_servicesContainer, _eventTracker),
                c => c.RunAsync(state));
        }

        protected override async void ConditionInfo(ConditionInfoState state)
        {
            // Loads the text of condition_info.html. It is passed through the html parameter, not
            // as an address, even though the variable is named url.
            var url = ImageUtils.GetText("condition_info.html");

            await ShowPageAsync(
                new NewPages.WebPageController(
                    "Conditions guide",
                    _servicesContainer,
                    html: url),
                c => c.RunAsync(state.CompleteWithClose));
        }

        protected override void IsLoggedIn(IsLoggedInState state)
        {
            // Runs the session check as a detached task and returns at once. The state is
            // completed later, from inside that task.
            var task = Tasks.Async(
                async () =>
                    {
                        try
                        {
                            // Completes with yes only for a non-null session. A null session or
                            // any exception thrown in the try falls through to CompleteWithNo.
                            var session = await _sessionManager.GetValidSessionAsync();
                            if (session != null)
                            {
                                state.CompleteWithYes(session);
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Error(e);
                        }
                        state.CompleteWithNo();
                    });
            task.DoNotAwait();
        }

        protected override void IsUserCompleted2(IsUserCompletedState state, Session arg0)
        {
            // The six IsUserCompleted overloads differ only in which profile they pass on. A
            // Google profile goes into the third argument of IsUserCompletedImpl and a Facebook
            // profile into the fourth, and the unused slot stays null.
            IsUserCompletedImpl(state, arg0, null, null);
        }

        protected override void IsUserCompleted2(IsUserCompletedState state, Session arg0, FacebookUserProfile arg1)
        {
            IsUserCompletedImpl(state, arg0, null, arg1);
        }

        protected override void IsUserCompleted2(IsUserCompletedState state, Session arg0, GoogleHelperUserProfile arg1)
        {
            IsUserCompletedImpl(state, arg0, arg1, null);
        }

        protected override void IsUserCompleted(IsUserCompletedState state, Session arg0)
        {
            IsUserCompletedImpl(state, arg0, null, null);
        }

        protected override void IsUserCompleted(IsUserCompletedState state, Session arg0, GoogleHelperUserProfile arg1)
        {
            IsUserCompletedImpl(state, arg0, arg1, null);
        }

        protected override void IsUserCompleted(IsUserCompletedState state, Session arg0, FacebookUserProfile arg1)
        {
            IsUserCompletedImpl(state, arg0, null, arg1);
        }

        /// <summary>
        /// Registers the push token, then validates the user and completes with CheckoutParams
        /// built from the session, the payload and whichever profile was given. Any exception in
        /// either step ends with CompleteWithError, so a failed push registration also prevents the
        /// yes answer.
        /// </summary>
        protected async void IsUserCompletedImpl(
            IsUserCompletedState state, Session session, GoogleHelperUserProfile arg1, FacebookUserProfile arg2)
        {
            try
            {
                var pushToken = _servicesContainer.Notifications.Token;
                Log.Info("_servicesContainer.Notifications.Token:" + pushToken);
                // With no token, registration is skipped. On a platform other than iOS or Android
                // the switch matches no case, so registration is skipped there too.
                if (pushToken != null)
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            await MisalioApi.AddPushId(session, pushToken, PushIdType.APNS_TYPE_ID);
                            break;
                        case Device.Android:
                            await MisalioApi.AddPushId(session, pushToken, PushIdType.FCM_TYPE_ID);
                            break;
                    }
                }

                // Checkout later reads paypalEmailConfirmed and paypalEmail from this payload once
                // it is stored in _checkoutParams.
                var payload = await MisalioApi.ValidateUser(session);
                state.CompleteWithYes(new CheckoutParams(session, payload, arg1, arg2));
            }
            catch (Exception e)
            {
                Log.Error(e);
                state.CompleteWithError();
            }
        }

        protected override void FacebookSignIn2(FacebookSignInState state)
        {
            // The second Facebook, Google and Apple sign-in hooks reuse the first ones unchanged.
            FacebookSignIn(state);
        }

        protected override void GoogleSignIn2(GoogleSignInState state)
        {
            GoogleSignIn(state);
        }

        protected override void AppleSignIn2(AppleSignInState state)
        {
            AppleSignIn(state);
        }

        protected override void Login(LoginState state)
        {
            // Login and Login2 share LoginImpl and differ only in showLastStepEarn, which the view
            // model receives.
            LoginImpl(state, showLastStepEarn: true);
        }

        protected override void Login2(LoginState state)
        {
            LoginImpl(state, showLastStepEarn: false);
        }

        protected override void Registration(RegistrationState state)
        {
            RegistrationImpl(state, showLastStepEarn: true);
        }

        protected override void Registration2(RegistrationState state)
        {
            RegistrationImpl(state, showLastStepEarn: false);
        }

        protected override void SaveCheckoutParams2(SaveCheckoutParamsState state, CheckoutParams arg0)
        {
            // The second hook stores the params in the same way as the first.
            SaveCheckoutParams(state, arg0);
        }

        protected void LoginImpl(LoginState state, bool showLastStepEarn)
        {
            // Each visit gets a new view model wired to the state's completion methods, while View
            // reuses the cached LoginPage2. Close and LoginSuccess are set as properties; the
            // other callbacks go through the constructor.
            View(
                new LoginPage2ViewModel(
                    _externalAppService,
                    _cart,
                    _cfg,
                    _bookInfoService,
                    _servicesContainer.Alert,
                    _servicesContainer.AppleSignIn,
                    _sessionManager,
                    _servicesContainer.FacebookSdk,
                    _eventTracker,
                    state.CompleteWithOpenRegistration,
                    state.CompleteWithGoogleSignIn,
                    state.CompleteWithFacebookSignIn,
                    state.CompleteWithAppleSignIn,
                    showLastStepEarn)
                {
                    Close = state.CompleteWithClose,
                    LoginSuccess = state.CompleteWithLoginSuccess
                },
                () => new LoginPage2(_platformInfo));
        }

        protected void RegistrationImpl(RegistrationState state, bool showLastStepEarn)
        {
            // The same CompleteWithClose is passed for two callback parameters, so both of those
            // exits end the state the same way. The RegistrationLogin2Page instance is cached by
            // View.
            View(
                new RegistrationLogin2ViewModel(
                    _alertService,
                    _cart,
                    _cfg,
                    _bookInfoService,
                    _sessionManager,
                    _eventTracker,
                    state.CompleteWithClose,
                    state.CompleteWithClose,
                    state.CompleteWithRegistrationCompleted,
                    showLastStepEarn),
                () => new RegistrationLogin2Page(_platformInfo));
        }

        protected override async void GoogleSignIn(GoogleSignInState state)
        {
            try
            {
                // A null profile completes with cancel before any server call.
                var profile = await _googleHelperService.GetProfile();
                if (profile == null)
                {
                    state.CompleteWithCancel();
                    return;
                }
                // Only the Google call sends the market referrer from _cfg; the Apple and Facebook
                // calls pass null.
                var session = await MisalioApi.AuthorizeOAuth(
                                  new AuthorizeOAuthRequest
                                  {
                                      socialId = profile.GoogleId,
                                      email = profile.Email,
                                      provider = "google"
                                  },
                                  _cfg.MarketRef);
                // The state receives the session returned by UpdateSessionAsync, not the one from
                // AuthorizeOAuth.
                session = await _sessionManager.UpdateSessionAsync(session);

                _eventTracker.TrackEvent("SingIn", "success", "true", "type", "Google");
                state.CompleteWithContinue(session, profile);
            }
            catch (Exception e)
            {
                Log.Error(e);

                // An alert appears only when the exception yields a non-blank message. Either way
                // the failure is tracked and the state is cancelled.
                var msg = e.ExtractMessage();
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    await _alertService.DisplayAlert("Google sign in", msg, "OK");
                }

                _eventTracker.TrackEvent("SingIn", "success", "false", "type", "Google");
                state.CompleteWithCancel();
            }
        }

        protected override async void AppleSignIn(AppleSignInState state)
        {
            try
            {
                var account = await _appleSignInService?.SignInAsync();
                // A null account completes with cancel before any server call.
                if (account == null)
                {
                    state.CompleteWithCancel();
                    return;
                }
                // Email is sent only when IsEmail accepts it, otherwise null. The token and the
                // names go along with the user id.
                var session = await MisalioApi.AuthorizeOAuth(
                                  new AuthorizeOAuthRequest
                                      {
                                          socialId = account.UserId,
                                          apple_token = account.Token,
                                          email = account.Email.IsEmail() ? account.Email : null,
                                          family_name = account.FamilyName,
                                          given_name = account.GivenName,
                                          provider = "apple"
                                      },
                                  null);
                // As in the Google flow, the session stored through UpdateSessionAsync is the one
                // handed to the state.
                session = await _sessionManager.UpdateSessionAsync(session);

                _eventTracker.TrackEvent("SingIn", "success", "true", "type", "Apple");
                state.CompleteWithContinue(session);
            }
            catch (Exception e)
            {
                Log.Error(e);

                var msg = e.ExtractMessage();
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    await _alertService.DisplayAlert("Apple sign in", msg, "OK");
                }

                _eventTracker.TrackEvent("SingIn", "success", "false", "type", "Apple");
                state.CompleteWithCancel();
            }
        }

        protected override async void FacebookSignIn(FacebookSignInState state)
        {
            // With an SDK present, native login is used. Without one, the hook falls back to a web
            // page whose final redirect carries user and token in its query.
            if (_servicesContainer.FacebookSdk != null)
            {
                try
                {
                    var profile = await _servicesContainer.FacebookSdk.Login();
                    // A null profile is tracked as cancelled and completes with close, where the
                    // Google and Apple hooks complete with cancel.
                    if (profile == null)
                    {
                        _eventTracker.TrackEvent("SingIn", "cancelled", "true", "type", "FacebookSdk");
                        state.CompleteWithClose();
                        return;
                    }

                    // Sends the provider token, user id and names. Email is sent only when IsEmail
                    // accepts it, otherwise null.
                    var session = await MisalioApi.AuthorizeOAuth(
                                      new AuthorizeOAuthRequest
                                          {
                                              provider = "facebook",
                                              socialId = profile.UserId,
                                              facebook_token = profile.Token,
                                              email = profile.Email.IsEmail() ? profile.Email : null,
                                              family_name = profile.FamilyName,
                                              given_name = profile.GivenName,
                                          },
                                      null);
                    // The session stored through UpdateSessionAsync is passed on together with the
                    // profile.
                    session = await _sessionManager.UpdateSessionAsync(session);

                    _eventTracker.TrackEvent("SingIn", "success", "true", "type", "FacebookSdk");
                    state.CompleteWithContinue(session, profile);
                }
                catch (Exception e)
                {
                    Log.Error(e);

                    var msg = e.ExtractMessage();
                    // After an optional alert, errors close the state just as a cancel does.
                    if(!string.IsNullOrWhiteSpace(msg))
                    {
                        await _alertService.DisplayAlert("Facebook Login", msg, "OK");
                    }

                    _eventTracker.TrackEvent("SingIn", "success", "false", "type", "FacebookSdk");
                    state.CompleteWithClose();
                }
            }
            else
            {
                await ShowPageAsync(
                    new NewPages.WebPageController(
                        "Facebook sign in",
                        _servicesContainer,
                        "https://" + MisalioApi.Host + "/connect/facebook?is_mobile_app=true&_destination=/api/user/token/retrieve",
                        onNavigating: url =>
                        {
                            AKUtils.Trace("Navigating:" + url);
                            // Any navigation that is not the token-retrieval redirect goes through
                            // unchanged.
                            if (!url.Contains("api/user/token/retrieve"))
                            {
                                return true;
                            }

                            try
                            {
                                // Parses the query into a dictionary. Example:
                                // "?user=42&token=abc#x" splits into "user=42" and "token=abc#x",
                                // and splitting each on '=' and '#' gives user→42 and token→abc,
                                // with the fragment dropped. A part without '=' or a repeated key
                                // throws, and the catch below logs it.
                                var result = url.Split('?').Skip(1).SelectMany(it => it.Split('&')).Select(it => it.Split('=', '#')).ToDictionary(it => it[0], it => Uri.UnescapeDataString(it[1]));
                                // A session is built only when both user and token are present.
                                // Otherwise the navigation still goes ahead and the state is not
                                // completed.
                                if (result.TryGetValue("user", out var user) && result.TryGetValue("token", out var token))
                                {
                                    _eventTracker.TrackEvent("SingIn", "success", "true", "type", "FB");
                                    var session = new Session(result["user"], result["token"], null);
                                    // Storing the session is fired and not awaited because
                                    // onNavigating has to return synchronously; a failure is
                                    // logged and the page stays open.
                                    new Action(
                                        async () =>
                                        {
                                            try
                                            {
                                                session = await _sessionManager.UpdateSessionAsync(session);
                                                state.CompleteWithContinue(session, null);
                                            }
                                            catch (Exception e)
                                            {
                                                Log.Error(e);
                                            }
                                        })();
                                }
                            }
                            catch (Exception e)
                            {
                                Log.Error(e);
                            }

                            // The navigation is allowed on every path, including after a token was
                            // found.
                            return true;
                        }),
                    c => c.RunAsync(state.CompleteWithClose));
            }
        }

        protected override void SaveCheckoutParams(SaveCheckoutParamsState state, CheckoutParams arg0)
        {
            // Stores the params for the checkout hooks and WebChangePaypal; a later call replaces
            // them.
            _checkoutParams = arg0;
            state.CompleteWithNext();
        }

        protected override void CheckoutStep1(CheckoutStep1State state)
        {
            // Shows the cached CheckoutStep1Page with a view model built from the current
            // _checkoutParams.
            View(
                new CheckoutStep1ViewModel(_alertService, _eventTracker, _checkoutParams, state.CompleteWithBack, state.CompleteWithNext),
                () => new CheckoutStep1Page(_platformInfo));
        }

        protected override void CheckoutStep2(CheckoutStep2State state)
        {
            // The controller gets _checkoutParams as it stands when RunAsync is called.
            ShowPage(
                new NewPages.Checkout2PageController(_servicesContainer, _eventTracker, _alertService),
                c => c.RunAsync(state, _checkoutParams));
        }

        protected override void Checkout(CheckoutState state)
        {
            // Without a session argument, the session saved in _checkoutParams is used.
            Checkout(state, _checkoutParams.Session);
        }

        protected override void Checkout(CheckoutState state, Session arg0)
        {
            _eventTracker.TrackEvent("CheckoutOpened");

            // An unconfirmed PayPal e-mail is replaced by an empty string. Example: with
            // paypalEmailConfirmed false the view model gets "" even when paypalEmail is set.
            var paypalEmail = _checkoutParams.Payload.data.paypalEmailConfirmed
                                  ? _checkoutParams.Payload.data.paypalEmail
                                  : "";
            // The order-details and terms callbacks carry arg0 back so those hooks receive the
            // session. OpenThankYou packs its three values into ThankYouParams in the same order.
            View(
                new CheckoutStep3ViewModel(
                    _cart,
                    _cfg,
                    _bookInfoService,
                    _alertService,
                    _eventTracker,
                    arg0,
                    paypalEmail,
                    () => state.CompleteWithOpenOrderDetails(arg0),
                    () => state.CompleteWithOpenTerms(arg0),
                    () => state.CompleteWithChangePaypal())
                {
                    Close = state.CompleteWithBack,
                    OpenThankYou = (s, t, o) =>
                        state.CompleteWithOpenThankYou(
                            new ThankYouParams(s, t, o))
                },
                () => new CheckoutStep3Page(_platformInfo));
        }

        protected override async void OrderDetails(OrderDetailsState state, Session arg0)
        {
            _eventTracker.TrackEvent("OrdersDetailOpened", "ItemsCount", _cart.GetTotalQuantity());
            // Closing returns arg0 through CompleteWithClose, so the state gets the same session
            // back.
            await ShowPageAsync(
                new NewPages.OrderDetailsPageController(_servicesContainer),
                c => c.RunAsync(state, () => state.CompleteWithClose(arg0)));
        }

        protected override void SaveThankYouParams(SaveThankYouParamsState state, ThankYouParams arg0)
        {
            _thankYouParams = arg0;
            state.CompleteWithNext();
        }

        protected override void ThankYou(ThankYouState state)
        {
            // Without saved params there is no order id to show, so the state closes at once.
            if (_thankYouParams == null)
            {
                state.CompleteWithClose();
                return;
            }

            // Review is enabled only on this path, after the null check has passed.
            _review.AllowReview();

            var orderId = _thankYouParams.OrderId;
            var url = _sessionManager.AuthorizeWebUrl("/user/sell/order/" + orderId + "?is_mobile_app=true");

            var ext = new NewPages.PopupExtensionController(
                _servicesContainer.ImageRepository,
                title: "Thank you!",
                message: "Order #" + orderId + " confirmed, follow the steps below");

            ShowPage(
                new NewPages.WebPageController(
                    "Transactions History",
                    _servicesContainer,
                    url,
                    onNavigating: arg =>
                    {
                        // A navigation to the orders-list path closes the state and is cancelled
                        // by returning false; every other URL loads normally.
                        if (arg.Contains("/user/orders/buyback"))
                        {
                            state.CompleteWithClose();
                            return false;
                        }

                        return true;
                    },
                    extension: ext),
                c => c.RunAsync(state.CompleteWithClose));
        }

        protected override void ClearThankYouParams(ClearThankYouParamsState state)
        {
            _thankYouParams = null;
            state.CompleteWithNext();
        }

        protected override void NotificationReviewPage(NotificationReviewPageState state, string arg0)
        {
            // arg0 is not used. The page finishes the state in one of three ways: not now, good
            // stars or bad stars.
            _eventTracker.TrackEvent("RateUsAppeared");

            ShowPage(
                new NewPages.ReviewPageController(_review, _servicesContainer.ImageRepository),
                c => c.RunAsync(state.CompleteWithNotNow, state.CompleteWithStarsGood, state.CompleteWithStarsBad));
        }

        protected override void NotificationOpenStoreForReview(OpenStoreForReviewState state)
        {
            OpenStoreForReview(state);
        }

        protected override void OpenStoreForReview(OpenStoreForReviewState state)
        {
            // The state advances before the store is opened, so a failure to open it is only
            // logged and does not stop that advance.
            state.CompleteWithNext();
            try
            {
                // Only the three listed platforms open a store link, and any other platform opens
                // nothing. The Google Play and Amazon links both use the same package id.
                switch (MisalioDevice.RuntimePlatform)
                {
                    case MisalioDevice.PlatformId.iOS:
                        _externalAppService.OpenBrowser(
                            "https://apps.apple.com/us/app/xxx/id" + Cfg.AppleId + "?action=write-review");
                        break;
                    case MisalioDevice.PlatformId.GooglePlay:
                        _externalAppService.OpenBrowser("market://details?id=" + Cfg.GooglePackageId);
                        break;
                    case MisalioDevice.PlatformId.Amazon:
                        _externalAppService.OpenBrowser("amzn://apps/android?p=" + Cfg.GooglePackageId);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        protected override void ParseNotification(
            ParseNotificationState state, IDictionary<string, string> arg0)
        {
            // If the action key is missing the value stays null, which falls to the default case.
            arg0.TryGetValue("push_notification_action", out var pushNotificationAction);
            switch (pushNotificationAction)
            {
                case "open_review":
                {
                    // reviewText is null when its key is absent and is passed on as is.
                    arg0.TryGetValue("review_text", out var reviewText);
                    state.CompleteWithReview(reviewText);
                    break;
                }
                case "apply_promo":
                {
                    arg0.TryGetValue("promo_code", out var promoCode);
                    arg0.TryGetValue("promo_title", out var promoTitle);
                    arg0.TryGetValue("promo_body", out var promoBody);
                    // The promo code is written into _cfg even when its key is absent, which
                    // replaces any earlier shared code with null.
                    _cfg.SharedBonusCode = promoCode;
                    state.CompleteWithPromoCode(new NotificationParams(promoTitle, promoBody));
                    break;
                }
                case "open_url":
                {
                    // The browser opens only when a url key is present and Uri.TryCreate accepts
                    // it. The state completes with default either way.
                    if (arg0.TryGetValue("url", out var url) && Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out var uri))
                    {
                        _externalAppService.OpenBrowser(url);
                    }
                    state.CompleteWithDefault();
                    break;
                }
                default:
                {
                    state.CompleteWithDefault();
                    break;
                }
            }
        }

        protected override async void MyOrders(MyOrdersState state)
        {
            // A fresh controller is built on each visit, like every controller page here.
            await ShowPageAsync(
                new NewPages.MyOrdersPageController(_servicesContainer, _sessionManager),
                c => c.RunAsync(state));
        }

        protected override void WebOrder(WebOrderState state, string orderId)
        {
            // Uses the same authorized order URL and the same close rule on the orders-list path
            // as ThankYou, but the title carries the order id and there is no popup.
            var url = _sessionManager.AuthorizeWebUrl("/user/sell/order/" + orderId + "?is_mobile_app=true");
            ShowPage(
                new NewPages.WebPageController(
                    "Order #" + orderId,
                    _servicesContainer,
                    url,
                    onNavigating: arg =>
                    {
                        if (arg.Contains("/user/orders/buyback"))
                        {
                            state.CompleteWithClose();
                            return false;
                        }

                        return true;
                    }),
                c => c.RunAsync(state.CompleteWithClose));
        }
    }
}
