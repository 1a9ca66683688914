/*
 * Backs an email and password sign-in screen that also offers social sign-in, registration and a
 * password-recovery link. The constructor wires the caller's callbacks, wraps the social ones with
 * an internet check, decides which providers to show from the platform and SDKs, prefills the
 * email and loads the cart total in the background. Sign-in checks the input, calls the login API,
 * stores the session, then hands it to LoginSuccess and tracks the result. Failures either set
 * NoInternet or show the error message in an alert.
 */
using System;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Misalio.Core.Services;
using Misalio.Model;
using Utils;
using Task = System.Threading.Tasks.Task;

namespace Misalio.Pages2;

class LoginPage2ViewModel: DefaultBaseViewModel
{
    readonly Cfg _cfg;
    readonly Services.IAlertService _alertService;
    readonly SessionManager _sessionManager;
    readonly TrackerComponent _tracker;

    public System.Action Close { get; set; }

    public System.Action<Session> LoginSuccess { get; set; }

    public System.Action FacebookSignIn { get; }
    public System.Action GoogleSignIn { get; }
    public System.Action AppleSignIn { get; }

    public bool IsAppleSignInAvailable { get; }
    public bool IsGoogleSignInAvailable { get; }
    public bool IsFacebookSignInAvailable { get; }
    
    /// <summary>
    /// Example: on an Amazon device with the Facebook app missing and Apple unavailable, all three
    /// flags are false, so this is false.
    /// </summary>
    public bool IsAnySignInAvailable => IsAppleSignInAvailable || IsGoogleSignInAvailable || IsFacebookSignInAvailable;

    public double TotalPrice { get; private set; }

    public string Email { get; set; }
    public string Password { get; set; }

    public System.Action SignIn => OnSignIn;

    public System.Action Register { get; }

    public System.Action ForgotPasswordAction { get; }

    public bool ShowLastStepEarn { get; }

    public LoginPage2ViewModel(
        Services.IExternalAppService externalAppService,
        ICart cart, Cfg cfg, IBookInfoService bookInfoService, Services.IAlertService alertService,
        Services.IAppleSignInService appleSignInService, SessionManager sessionManager, Services.IFacebookSdkService facebookSdk, TrackerComponent tracker,
        System.Action onRegister, System.Action onGoogleSignIn, System.Action onFacebookSignIn, System.Action onAppleSignIn,
        bool showLastStepEarn)
    {
        _cfg = cfg;
        _alertService = alertService;
        _sessionManager = sessionManager;
        _tracker = tracker;

        ShowLastStepEarn = showLastStepEarn;

        Register = () =>
        {
            _tracker.TrackEvent("RegisterFromSignInPressed");
            onRegister();
        };
        GoogleSignIn = WithCheckInternet(onGoogleSignIn);
        FacebookSignIn = WithCheckInternet(onFacebookSignIn);
        AppleSignIn = WithCheckInternet(onAppleSignIn);

        IsAppleSignInAvailable = appleSignInService.IsAvailable;
        IsGoogleSignInAvailable = MisalioDevice.RuntimePlatform != MisalioDevice.PlatformId.Amazon;
        // Amazon devices hide Google outright, but keep Facebook when its app is installed.
        IsFacebookSignInAvailable = MisalioDevice.RuntimePlatform != MisalioDevice.PlatformId.Amazon || facebookSdk.IsAppInstalled();
        
        ForgotPasswordAction = () =>
        {
            externalAppService.OpenBrowser($"https://{MisalioApi.Host}/password/recovery");
        };

        Email = sessionManager.GetEmail();

        // This runs without being awaited, so TotalPrice stays 0 until the offer arrives.
        // RaiseChanged then tells bindings to refresh.
        Tasks.AsyncVoid(async () =>
        {
            var totalPrice = await cart.GetTotalOffer(bookInfoService);
            TotalPrice = totalPrice;
            RaiseChanged(nameof(TotalPrice));
        });
    }

    async void OnSignIn()
    {
        // Ignores a repeated tap while a sign-in is already running.
        if (Loading) return;
        
        Loading = true;
        // The disposable resets Loading whenever the method exits, including the early returns
        // after validation alerts and the catch path.
        using var disposable = System.Reactive.Disposables.Disposable.Create(() => Loading = false);

        try
        {
            // The bound values are copied once, so edits made while the awaits run do not change
            // this attempt.
            var email = Email;
            var password = Password;
            
            if (!email.IsEmail())
            {
                await _alertService.DisplayAlert("Sign in", "Email is incorrect", "OK");
                return;
            }
            
            if (password.IsEmpty())
            {
                await _alertService.DisplayAlert("Sign in", $"Password is required", "OK");
                return;
            }

            var result = await MisalioApi.Login(email, password);
            AKUtils.Trace(result.userId);
            // The session comes from the session manager's update, not from the raw login result,
            // and that is what LoginSuccess receives.
            var session = await _sessionManager.UpdateSessionAsync(result.userId, result.token);

            Utils.Actions.TryInvoke(LoginSuccess, session);

            _tracker.TrackEvent("SingIn", "success", true, "type", "email");
        }
        catch (Exception e)
        {
            CalroVioLoggerBuilder.Shared.Error(e);
            // A connectivity failure sets the NoInternet flag instead of showing an alert. Both
            // branches then track a failed sign-in.
            if (e.IsNoInternetConnection())
            {
                NoInternet = true;
            }
            else
            {
                await _alertService.DisplayAlert("Sign in", e.ExtractMessage(), "OK");
            }

            _tracker.TrackEvent("SingIn", "success", false, "type", "email");
        }
    }
}
