/*
 * A contract for clearing cookies, opening the app's system settings and quitting.
 */
namespace Services
{
    public interface ISystemActionsService
    {
        void ClearCookies();
        void OpenSystemSettingsApp();
        void Quit();
    }
}
