using System.Threading.Tasks;

namespace Services
{
    public interface IPermissionService
    {
        Task<bool> HasCameraPermissionAsync();
        /// <summary>
        /// False once the user has refused for good; only the system settings can grant it then.
        /// </summary>
        Task<bool> CanRequestCameraPermissionAsync();
        Task RequestCameraPermissionAsync();
    }
}
