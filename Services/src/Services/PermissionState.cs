/*
 * The states a permission can be in, from unknown to decided.
 */
namespace Services
{
    public enum PermissionState
    {
        Unknown,
        NeedRequest,
        Authorized,
        Denied
    }
}
