/*
 * Screen size, safe-area insets and the app version string, as the platform reports them.
 */
namespace Services
{
    public interface IPlatformInfo
    {
        float SafeAreaInsetsTop { get; }
        float SafeAreaInsetsBottom { get; }
        float ScreenWidth { get; }
        float ScreenHeight { get; }
        string GetAppVersion();
    }
}
