using System;
using System.Reactive.Disposables;
using Microsoft.Maui;
using Services;

namespace Utils
{
    public static class PlatformInfoExtension
    {
        /// <summary>
        /// Hands the screen's safe-area insets to apply; they stay the same while the page shows,
        /// so this is once, and disposing the result ends nothing more.
        /// </summary>
        public static IDisposable SubscribeInsets(this IPlatformInfo self, Action<Microsoft.Maui.Thickness> apply)
        {
            apply(new Microsoft.Maui.Thickness(0, self.SafeAreaInsetsTop, 0, self.SafeAreaInsetsBottom));
            return Disposable.Empty;
        }
    }
}
