/*
 * Prefills and validates the contact details for the first checkout step. The constructor fills
 * each entry from the shared CheckoutParams, preferring values already entered, then the signed-in
 * user, then the Google and Facebook profiles. NextCommand validates the entries, copies them
 * back, tracks the outcome and only then calls the supplied next action; failures become an alert.
 */
using Misalio.Storyboards;
using Services;
using System;
using Utils;

namespace Misalio.Pages2
{
    class CheckoutStep1ViewModel : NotifyPropertyChanged
    {
        readonly IAlertService _alertService;
        readonly TrackerComponent _tracker;
        /// <summary>
        /// Both the prefill source and the destination of validated entries.
        /// </summary>
        readonly CheckoutParams _model;
        readonly Action _nextCommand;

        public Action Close { get; }
        public Action NextCommand { get; }

        private bool _loading;
        public bool Loading
        {
            get { return _loading; }
            private set { Setter(ref _loading, value, nameof(Loading)); }
        }

        public string FirstNameEntry { get; set; }
        public string LastNameEntry { get; set; }
        public string PhoneEntry { get; set; }
        public string EmailEntry { get; set; }
        public bool IsEmailRequired { get; }

        public CheckoutStep1ViewModel(IAlertService alertService, TrackerComponent tracker, CheckoutParams model, Action close, Action nextCommand)
        {
            _alertService = alertService;
            _tracker = tracker;
            _model = model;
            _nextCommand = nextCommand;

            Close = close;
            // Wraps the caller's action so validation runs before it.
            NextCommand = OnNextCommand;

            FirstNameEntry = BestName(model.FirstNameEntry, model.User?.firstName, model.GoogleProfile?.FirstName, model.FacebookProfile?.GivenName);
            LastNameEntry = BestName(model.LastNameEntry, model.User?.lastName, model.GoogleProfile?.LastName, model.FacebookProfile?.FamilyName);
            PhoneEntry = BestName(model.PhoneEntry, model.User?.phone);

            IsEmailRequired = model.IsEmailRequired;
            EmailEntry = BestEmail(model.EmailEntry, model.User?.email, model.GoogleProfile?.Email, model.FacebookProfile?.Email);
        }

        /// <summary>
        /// Returns the first candidate passing IsNotEmpty in argument order, else ""; e.g. ("",
        /// "Ana", "Bob") gives "Ana".
        /// </summary>
        private static string BestName(params string[] names)
        {
            foreach (var name in names)
            {
                if (name.IsNotEmpty())
                {
                    return name;
                }
            }

            return "";
        }
        /// <summary>
        /// Same scan as BestName, but a nonempty malformed address is skipped in favor of a later
        /// valid one.
        /// </summary>
        private static string BestEmail(params string[] emails)
        {
            foreach (var name in emails)
            {
                if (name.IsEmail())
                {
                    return name;
                }
            }

            return "";
        }

        /// <summary>
        /// The first failing check throws, and its message becomes the alert text. The model is
        /// written only after every check passes, so a rejected attempt leaves it unchanged.
        /// </summary>
        private async void OnNextCommand()
        {
            try
            {
                if (FirstNameEntry.IsEmpty())
                {
                    throw new Exception("First name is required");
                }
                if (LastNameEntry.IsEmpty())
                {
                    throw new Exception("Last name is required");
                }
                // "12345" is rejected; any seven or more characters pass.
                if (PhoneEntry.IsEmpty() || PhoneEntry.Length < 7)
                {
                    throw new Exception("Phone is required");
                }

                // Optional email is neither validated nor copied to the model.
                if (IsEmailRequired)
                {
                    if (!EmailEntry.IsEmail())
                    {
                        throw new Exception("Email is incorrect");
                    }
                    _model.EmailEntry = EmailEntry;
                }
                _model.FirstNameEntry = FirstNameEntry;
                _model.LastNameEntry = LastNameEntry;
                _model.PhoneEntry = PhoneEntry;

                _tracker.TrackEvent("FirstCheckoutNextPressed", "success", "true");

                _nextCommand?.Invoke();
            }
            catch (Exception e)
            {
                // Any exception from the try, including one from the next action, is tracked as a
                // failure.
                _tracker.TrackEvent("FirstCheckoutNextPressed", "success", "false");

                await _alertService.DisplayAlert("Checkout", e.Message, "OK");
            }
        }
    }
}
