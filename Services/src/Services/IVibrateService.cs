/*
 * A contract for the haptic feedback given when an action completes successfully.
 */
namespace Services
{
    public interface IVibrateService
    {
        void CompleteSuccess();
    }
}
