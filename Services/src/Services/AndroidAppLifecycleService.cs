/*
 * Holds the main activity and passes its lifecycle callbacks on to the services as properties,
 * events and an awaitable activity. The activity must call OnCreate, OnResume, OnPause,
 * OnNewIntent, OnActivityResult and OnRequestPermissionsResult from its own overrides, because
 * nothing here subscribes to Android directly. GetActivityAsync lets services wait for the first
 * OnCreate. RegisterActionForResult hands out request codes, and activity results carrying those
 * codes are sent back to the matching callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Services
{
    /// <summary>
    /// The main activity's lifecycle as the services see it; the activity feeds it from its own
    /// callbacks.
    /// </summary>
    public class AndroidAppLifecycleService : IAppLifecycleService
    {
        /// <summary>
        /// Callbacks are keyed by request code. An entry stays after its result arrives, so the
        /// same code can be served again.
        /// </summary>
        private readonly Dictionary<int, Action<Result, Intent>> _actionsForResult = new();
        /// <summary>
        /// The first OnCreate completes this task. Later OnCreate calls leave the task's result at
        /// that first activity, while the Activity property follows the newest one.
        /// </summary>
        private TaskCompletionSource<Activity> _activityCompletion = new();
        /// <summary>
        /// Codes start at 1000 and rise by one per registration; for example, the first call gets
        /// 1000 and the second gets 1001.
        /// </summary>
        private int _nextRequestCode = 1000;

        public Activity Activity { get; private set; }

        public Context ApplicationContext => Application.Context;

        /// <summary>
        /// The intent the activity was created with, until a new one comes.
        /// </summary>
        public Intent? IntentFromOnCreate { get; private set; }

        public bool Resumed { get; private set; }

        public event Action ResumedChanged;
        public event Action<int, Result, Intent> ActivityResultEvent;
        public event Action<int, string[], Android.Content.PM.Permission[]> RequestPermissionsResultEvent;
        public event Action<Activity?, Bundle?> OnCreateEvent;
        public event Action<Activity?, Intent?> OnNewIntentEvent;

        public Task<Activity> GetActivityAsync() => _activityCompletion.Task;

        /// <summary>
        /// The request code under which an activity result is handed to action.
        /// </summary>
        public int RegisterActionForResult(Action<Result, Intent> action)
        {
            var requestCode = _nextRequestCode++;
            _actionsForResult[requestCode] = action;
            return requestCode;
        }

        public void OnCreate(Activity activity, Bundle? savedInstanceState)
        {
            Activity = activity;
            IntentFromOnCreate = activity.Intent;
            _activityCompletion.TrySetResult(activity);
            OnCreateEvent?.Invoke(activity, savedInstanceState);
        }

        public void OnResume() => SetResumed(true);

        public void OnPause() => SetResumed(false);

        public void OnNewIntent(Activity activity, Intent? intent)
        {
            IntentFromOnCreate = intent;
            OnNewIntentEvent?.Invoke(activity, intent);
        }

        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            ActivityResultEvent?.Invoke(requestCode, resultCode, data);
            // Every result is broadcast first, and a registered callback then runs only for its
            // own request code.
            if (_actionsForResult.TryGetValue(requestCode, out var action))
                action(resultCode, data);
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
            => RequestPermissionsResultEvent?.Invoke(requestCode, permissions, grantResults);

        private void SetResumed(bool resumed)
        {
            // Repeated OnResume or OnPause calls raise ResumedChanged only when the state actually
            // changes.
            if (Resumed == resumed)
                return;
            Resumed = resumed;
            ResumedChanged?.Invoke();
        }
    }
}
