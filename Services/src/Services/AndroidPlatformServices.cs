using System;
using Android.App;
using Android.Content;
using Android.Webkit;

namespace Services
{
    /// <summary>
    /// The screen's size in density-independent units; insets stay 0, as the app's window does
    /// not draw under the system bars.
    /// </summary>
    public class AndroidPlatformInfo(AndroidAppLifecycleService lifecycleService) : IPlatformInfo
    {
        private Android.Util.DisplayMetrics Metrics => lifecycleService.ApplicationContext.Resources.DisplayMetrics;

        public float SafeAreaInsetsTop => 0;
        public float SafeAreaInsetsBottom => 0;
        public float ScreenWidth => Metrics.WidthPixels / Metrics.Density;
        public float ScreenHeight => Metrics.HeightPixels / Metrics.Density;

        public string GetAppVersion() => typeof(AndroidPlatformInfo).Assembly.GetName().Version?.ToString(3) ?? "";
    }

    public class AndroidSystemActionsService(AndroidAppLifecycleService lifecycleService) : ISystemActionsService
    {
        public void ClearCookies()
        {
            CookieManager.Instance.RemoveAllCookies(null);
            CookieManager.Instance.Flush();
        }

        public void OpenSystemSettingsApp()
            => lifecycleService.Activity.StartActivity(new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + lifecycleService.Activity.PackageName)));

        public void Quit() => lifecycleService.Activity.FinishAffinity();
    }

    /// <summary>
    /// Opens URLs in the browser, market:// ones in the store, as a new task.
    /// </summary>
    public class AndroidExternalAppService(AndroidAppLifecycleService lifecycleService) : IExternalAppService
    {
        public void OpenBrowser(string url)
            => lifecycleService.Activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).AddFlags(ActivityFlags.NewTask));
    }

    public class AndroidScreenOnService(AndroidAppLifecycleService lifecycleService) : IScreenOnService
    {
        public IDisposable UsingKeepScreenOn()
        {
            var window = lifecycleService.Activity.Window;
            window.AddFlags(WindowManagerFlags.KeepScreenOn);
            return Utils.Actions.Using(() => window.ClearFlags(WindowManagerFlags.KeepScreenOn));
        }
    }

    public class AndroidVibrateService : IVibrateService
    {
        /// <summary>
        /// A short buzz that says a scan was taken.
        /// </summary>
        public void CompleteSuccess() => Android.OS.Vibrator.Default.Vibrate(TimeSpan.FromMilliseconds(50));
    }

    public class AndroidCopyPasteService : ICopyPasteService
    {
    }
}
