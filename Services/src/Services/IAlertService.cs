using System.Threading.Tasks;

namespace Services
{
    public interface IAlertService
    {
        Task DisplayAlert(string title, string message, string cancel);

        /// <summary>
        /// True when the user chose accept.
        /// </summary>
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
    }
}
