/*
 * Contract for fetching the signed-in Google user's profile, returned as a mutable record of id,
 * email and names.
 */
using System.Threading.Tasks;

namespace Services
{
    public interface IGoogleHelperService
    {
        Task<GoogleHelperUserProfile> GetProfile();
    }

    public class GoogleHelperUserProfile
    {
        public string GoogleId;
        public string Email;
        public string FirstName;
        public string LastName;
    }
}
