/*
 * Runs the second checkout step, where the user enters an address. RunAsync copies the user's
 * saved address from the model into the page, then waits until the step state is completed by
 * Back, HardwareClose or a successful Next. Next checks the fields, sends the address to the API
 * only when something changed, and otherwise just moves forward. While the street field is
 * focused, the page calls OnRequestSuggestion. That goes through a throttler into ApplySuggestion,
 * which pushes autocomplete results back to the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Misalio;
using Misalio.Storyboards;
using Utils;
using Services;
using CheckoutStep2State = Misalio.Storyboards.MainStoryboardTemplate2.CheckoutStep2State;

namespace CalroVio.NewPages;

internal class Checkout2PageController : DefaultPageControllerBase
{
    private readonly Checkout2PageWidget _page;
    private readonly TrackerComponent _trackerComponent;
    private readonly IAlertService _alertService;
    /// <summary>
    /// Built with a one-second window around ApplySuggestion, so street lookups are not fired on
    /// every keystroke.
    /// </summary>
    private readonly SkipRunsThatAreTooCloseThrottler<string> _throttle;

    CheckoutStep2State? _state;
    CheckoutParams? _model;

    public override DefaultPageWidgetBase Page => _page;

    public Checkout2PageController(
        TorlaToContainer servicesContainer,
        TrackerComponent trackerComponent,
        IAlertService alertService)
    {
        _page = new Checkout2PageWidget(servicesContainer.ImageRepository, servicesContainer.PlatformInfo)
        {
            Listener = this
        };
        _trackerComponent = trackerComponent;
        _alertService = alertService;

        _throttle = new SkipRunsThatAreTooCloseThrottler<string>(TimeSpan.FromSeconds(1), ApplySuggestion);
    }

    /// <summary>
    /// _state and _model must be set here before any other handler runs; the others dereference
    /// them with the null-forgiving operator.
    /// </summary>
    public async Task RunAsync(CheckoutStep2State state, CheckoutParams model)
    {
        _state = state;
        _model = model;

        var user = model.User;
        _page.Country = user.country;
        _page.Street = user.address1;
        _page.Apartment = user.address2;
        _page.City = user.city;
        // The model keeps a state code, and the page shows names. StateCodes converts in both
        // directions: GetName here, and GetCode in Next.
        _page.State = StateCodes.GetName(user.state);
        _page.StateList = StateCodes.AllNames;
        _page.Zip = user.zip;

        await _state.GetResult();
        // Stops the throttler once the step has finished, so no late suggestion lookup runs
        // against a page that is no longer shown.
        _throttle.Stop();
    }

    public override bool HardwareClose()
    {
        _state!.CompleteWithBack();
        return true;
    }

    internal void Back()
    {
        _state!.CompleteWithBack();
    }

    /// <summary>
    /// This is async void, so every failure must be caught here. Each validation failure is thrown
    /// as an Exception whose message becomes the alert text shown to the user.
    /// </summary>
    internal async void Next()
    {
        try
        {
            if(_page.Street.IsEmpty())
                throw new Exception("'Street num, P.O. box, c/o' is required");

            if (_page.City.IsEmpty())
                throw new Exception("City is required");

            var country = _model!.User.country!;
            var state = StateCodes.GetCode(_page.State);
            if(state.IsEmpty())
                throw new Exception("State is required");

            // Any ZIP shorter than five characters gets the same "required" message. For example,
            // "1234" fails.
            if(_page.Zip.IsEmpty() || _page.Zip.Length < 5)
                throw new Exception("ZIP is required");

            // True only when every address and contact field matches the saved user, no email must
            // be collected, and the stored payload is not incomplete. Any difference forces an
            // update and a new validation.
            var dataUnchanged =
                _model!.User.country == country &&
                _model!.User.state == state &&
                _model!.User.address1 == _page.Street &&
                _model!.User.address2 == _page.Apartment &&
                _model!.User.city == _page.City &&
                _model!.User.firstName == _model!.FirstNameEntry &&
                _model!.User.lastName == _model!.LastNameEntry &&
                _model!.User.phone == _model!.PhoneEntry &&
                _model!.User.zip == _page.Zip &&
                !_model!.IsEmailRequired &&
                !_model!.Payload!.incomplete;

            if (!dataUnchanged)
            {
                // The loading indicator lasts until the end of this block, covering both API
                // calls.
                using var _ = LoadingUsing();
                var email = _model!.IsEmailRequired ? _model!.EmailEntry : _model!.User.email;

                await MisalioApi.UserUpdate(_model!.Session!, email!, _model!.FirstNameEntry,
                    _model!.LastNameEntry, country, _page.Street, _page.Apartment, _page.City, state,
                    _page.Zip, _model!.PhoneEntry);

                // The response is validated again after the update. A still-incomplete user
                // becomes an alert, and the step does not move on.
                var response = await MisalioApi.ValidateUser(_model!.Session!);
                if(response.incomplete)
                    throw new Exception("User incomplete");

                _model.Payload = response;
            }

            _trackerComponent.TrackEvent<string>("SecondCheckoutNextPressed",
                "success", "true");
            _state!.CompleteWithNext();
        }
        catch (Exception e)
        {
            _trackerComponent.TrackEvent<string>("SecondCheckoutNextPressed",
                "success", "false");
            await _alertService.DisplayAlert("Checkout", e.Message, "OK");
        }
    }

    public void OnRequestSuggestion() => 
        _throttle.Next(_page.Street);

    /// <summary>
    /// Values shorter than three characters, and failed lookups, leave items null.
    /// SetStreetSuggestions then hides the list. At most six descriptions are shown.
    /// </summary>
    private async Task ApplySuggestion(string value)
    {
        IReadOnlyList<string>? items = null;
        try
        {
            if (value.Length >= 3)
            {
                var suggestions = await MisalioApi.GetAddressAutocompleteAsync(_model!.Session!, value, "USA");
                items = suggestions.Select(it => it.description).Take(6).ToList();
            }
        }
        catch (Exception ex)
        {
            CalroVioLoggerBuilder.Get().Error(ex);
        }

        _page.SetStreetSuggestions(items);
    }

    internal void OnSuggestionSelected(string suggestion)
    {
        try
        {
            // Expects "street, city, state, ..." separated by commas, with spaces trimmed. For
            // example, "12 Main St, Springfield, IL" sets Street "12 Main St", City "Springfield",
            // and the state name for "IL". With fewer than three parts, the indexing throws and
            // the error is logged. Any fields already set keep their new values.
            var parts = suggestion.Split(',', StringSplitOptions.TrimEntries);
            _page.Street = parts[0];
            _page.City = parts[1];
            _page.State = StateCodes.GetName(parts[2]);
        }
        catch (Exception ex)
        {
            CalroVioLoggerBuilder.Get().Error(ex);
        }
    }
}
