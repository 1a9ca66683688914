/*
 * Drives the registration form. The constructor starts a background sum of the cart's total offer.
 * OnRegister checks the four entries, registers, logs in, records a tracker event, updates the
 * session and hands it to the completion callback. Any failure is tracked as unsuccessful and
 * shown either as the NoInternet flag or as an alert. Loading blocks repeat taps until the attempt
 * ends.
 */
using System;
using Misalio.Core.Services;
using Misalio.Model;
using Services;
using Utils;

namespace Misalio.Pages2;

internal class RegistrationLogin2ViewModel : DefaultBaseViewModel
{
    // Fields -----------------------------------
    private readonly IAlertService    _alertService;
    private readonly Cfg              _cfg;
    private readonly SessionManager   _sessionManager;
    private readonly TrackerComponent _tracker;
    private readonly Action<Session>  _registrationComplete;

    // Properties -------------------------------
    public Action     CloseCommand { get; }
    public bool       ShowLastStepEarn { get; }
    public Action     LoginCommand { get; }
    public Action     RegisterCommand => OnRegister;
    public double     TotalPrice { get; private set; }
    public string? EmailEntry { get; set; }
    public string? RepeatEmailEntry { get; set; }
    public string? PasswordEntry { get; set; }
    public string? RepeatPasswordEntry { get; set; }

    // Init -------------------------------------
    public RegistrationLogin2ViewModel(
        IAlertService                    alertService,
        ICart                            cart,
        Cfg                              cfg,
        IBookInfoService bookInfoService,
        SessionManager                   sessionManager,
        TrackerComponent                 tracker,
        Action  close,
        Action  login,
        Action<Session> registrationComplete,
        bool                             showLastStepEarn
    )
    {
        _alertService          = alertService;
        _cfg                   = cfg;
        _sessionManager        = sessionManager;
        _tracker               = tracker;
        _registrationComplete  = registrationComplete;

        ShowLastStepEarn = showLastStepEarn;
        // Wraps login so that pressing it records the "SignInFromRegisterPressed" event.
        LoginCommand     = login.MakeTracking(_tracker, "SignInFromRegisterPressed");
        CloseCommand     = close;

        // Fire-and-forget work. The private setter has no notification, so the change is raised by
        // hand.
        Tasks.AsyncVoid(async () =>
        {
            var price = await cart.GetTotalOffer(bookInfoService);
            TotalPrice = price;
            RaiseChanged(nameof(TotalPrice));
        });
    }

    private async void OnRegister()
    {
        // Ignores taps while an attempt or a loading action is running.
        if (Loading)
        {
            return;
        }

        try
        {
            Loading = true;

            // Reads each entry once, so all checks and calls use the same values.
            var email = EmailEntry;
            var repeatEmail = RepeatEmailEntry;
            var password = PasswordEntry;
            var repeatPassword = RepeatPasswordEntry;

            // Checks run in order and stop at the first failure. Its message becomes the alert
            // text in the catch below.
            if (!email.IsEmail())
            {
                throw new Exception("Email is incorrect");
            }

            if (email != repeatEmail)
            {
                throw new Exception("The two email addresses must match");
            }

            if (password.IsEmpty())
            {
                throw new Exception("Password is required");
            }

            if (password != repeatPassword)
            {
                throw new Exception("Passwords must match");
            }

            // Registers with the market reference from Cfg, then logs in with the same credentials
            // to get a user id and token.
            await MisalioApi.Register(email, password, _cfg.MarketRef);
            var data = await MisalioApi.Login(email, password);
            CalroVioLoggerBuilder.Shared.Info(data);

            _tracker.TrackEvent("Registered", "success", true);

            // The session is built from the login's user id and token before the callback receives
            // it.
            var session = await _sessionManager.UpdateSessionAsync(data.userId, data.token);
            _registrationComplete.TryInvoke(session);
        }
        catch (Exception exception)
        {
            CalroVioLoggerBuilder.Shared.Error(exception);
            _tracker.TrackEvent("Registered", "success", false);

            // A missing connection raises the NoInternet flag instead of an alert. The finally
            // block still clears Loading.
            if (exception.IsNoInternetConnection())
            {
                NoInternet = true;
                return;
            }

            await _alertService.DisplayAlert("Registration", exception.Message, "OK");
        }
        finally
        {
            Loading = false;
        }
    }
}
