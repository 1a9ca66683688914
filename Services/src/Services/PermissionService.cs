/*
 * Checks and requests Android runtime permissions through the activity supplied by
 * AndroidAppLifecycleService, waiting for that activity if OnCreate has not run yet. RequestAsync
 * sends each request with a fresh code and waits on a completion source. The
 * RequestPermissionsResultEvent handler set up in the constructor completes that source when the
 * matching result arrives. Notification permission exists only from API 33, so below that level it
 * reads as held and not requestable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.OS;

namespace Services
{
    /// <summary>
    /// Runtime permissions through the main activity. A permission can be asked for until the user
    /// refused it for good, when only the system settings can grant it.
    /// </summary>
    public class PermissionService : IPermissionService
    {
        private const string Camera = Android.Manifest.Permission.Camera;
        private const string Notifications = Android.Manifest.Permission.PostNotifications;

        private readonly AndroidAppLifecycleService _lifecycleService;
        /// <summary>
        /// Holds the permissions requested in this process. It is not persisted, so after a restart
        /// each permission counts as never asked.
        /// </summary>
        private readonly HashSet<string> _asked = new();
        private readonly Dictionary<int, TaskCompletionSource<bool>> _requests = new();
        private int _nextRequestCode = 100;

        public PermissionService(AndroidAppLifecycleService lifecycleService)
        {
            _lifecycleService = lifecycleService;
            lifecycleService.RequestPermissionsResultEvent += (requestCode, _, grantResults) =>
            {
                // Remove makes each code complete only once. Only the first grant result counts,
                // and an empty array reads as refused.
                if (_requests.Remove(requestCode, out var completion))
                    completion.TrySetResult(grantResults.Length > 0 && grantResults[0] == Permission.Granted);
            };
        }

        public Task<bool> HasCameraPermissionAsync() => HasAsync(Camera);
        public Task<bool> CanRequestCameraPermissionAsync() => CanRequestAsync(Camera);
        public Task RequestCameraPermissionAsync() => RequestAsync(Camera);

        /// <summary>
        /// Before Android 13 notifications need no permission.
        /// </summary>
        public Task<bool> HasNotificationPermissionAsync()
            => (int)Build.VERSION.SdkInt < 33 ? Task.FromResult(true) : HasAsync(Notifications);

        public Task<bool> CanRequestNotificationPermissionAsync()
            => (int)Build.VERSION.SdkInt < 33 ? Task.FromResult(false) : CanRequestAsync(Notifications);

        public Task RequestNotificationPermissionAsync()
            => (int)Build.VERSION.SdkInt < 33 ? Task.CompletedTask : RequestAsync(Notifications);

        private async Task<bool> HasAsync(string permission)
            => (await _lifecycleService.GetActivityAsync()).CheckSelfPermission(permission) == Permission.Granted;

        private async Task<bool> CanRequestAsync(string permission)
        {
            var activity = await _lifecycleService.GetActivityAsync();
            // A permission is requestable when it is not held and either has never been asked for
            // here or Android still offers a rationale. A permission asked for before with no
            // rationale offered counts as refused for good.
            return activity.CheckSelfPermission(permission) != Permission.Granted
                   && (!_asked.Contains(permission) || activity.ShouldShowRequestPermissionRationale(permission));
        }

        private async Task RequestAsync(string permission)
        {
            var activity = await _lifecycleService.GetActivityAsync();
            _asked.Add(permission);
            var completion = new TaskCompletionSource<bool>();
            var requestCode = _nextRequestCode++;
            _requests[requestCode] = completion;
            activity.RequestPermissions(new[] { permission }, requestCode);
            // This completes when the result arrives, but the granted flag the result carries is
            // not returned to the caller.
            await completion.Task;
        }
    }
}
