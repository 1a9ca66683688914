/*
 * Shows a modal Android dialog on the current activity and turns the user's choice into an
 * awaitable result. DisplayAlert builds the dialog and connects its positive button, negative
 * button and cancel listener to one TaskCompletionSource. It then shows the dialog and returns
 * that source's task, which completes with true for accept and false for any other way out.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidX.AppCompat.View;

namespace Services
{
    public class AlertService : IAlertService
    {
        private readonly AndroidAppLifecycleService _activityService;

        public AlertService(
            AndroidAppLifecycleService activityService)
        {
            _activityService = activityService;
        }

        // ---------- IAlertService

        public async Task DisplayAlert(string title, string message, string cancel)
        {
            // Passing null as accept adds only the cancel button, so this overload can only
            // complete with false.
            await DisplayAlert(title, message, null, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var completion = new TaskCompletionSource<bool>();

            var messageDialogBuilder = new AlertDialog.Builder(
                new ContextThemeWrapper(_activityService.Activity, Android.Resource.Style.ThemeHoloLight));

            // Being cancelable lets back or an outside tap close the dialog, and CancelListener
            // then completes with false. Every path uses TrySetResult, so whichever of a button or
            // a cancel comes first sets the result.
            messageDialogBuilder.SetCancelable(true);
            messageDialogBuilder.SetOnCancelListener(new CancelListener(completion));

            messageDialogBuilder.SetTitle(title);
            messageDialogBuilder.SetMessage(message);

            if (!string.IsNullOrEmpty(accept))
            {
                messageDialogBuilder.SetPositiveButton(accept, (s, e) => { completion.TrySetResult(true); });
            }

            // If both accept and cancel are empty, no buttons are added and the task completes
            // only through cancellation.
            if (!string.IsNullOrEmpty(cancel))
            {
                messageDialogBuilder.SetNegativeButton(cancel, (s, e) => { completion.TrySetResult(false); });
            }

            var dialog = messageDialogBuilder.Create();

            if (dialog?.FindViewById(Android.Resource.Id.Message) is TextView alert)
            {
                alert.Gravity = Android.Views.GravityFlags.Center;
            }

            if (dialog?.FindViewById(Android.Resource.Id.Title) is TextView alertTitle)
            {
                alertTitle.Gravity = Android.Views.GravityFlags.Center;
            }

            dialog!.Show();

            return completion.Task;
        }

        private class CancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {
            private readonly TaskCompletionSource<bool> _completion;

            internal CancelListener(TaskCompletionSource<bool> completion)
            {
                _completion = completion;
            }

            public void OnCancel(IDialogInterface? dialog)
            {
                _completion.TrySetResult(false);
            }
        }
    }
}
