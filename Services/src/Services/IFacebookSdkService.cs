/*
 * Defines the Facebook login contract. Login yields a FacebookUserProfile with the user's ids,
 * access token and name data. Logout ends the session, and IsAppInstalled reports whether the
 * native app is present.
 */
using System.Threading.Tasks;

namespace Services
{
    public interface IFacebookSdkService
    {
        Task<FacebookUserProfile> Login();
        Task Logout();
        
        bool IsAppInstalled();
    }
    

    public class FacebookUserProfile
    {
        public readonly string UserId;
        public readonly string AppId;
        public readonly string Token;
        public readonly string Email;
        public readonly string GivenName;
        public readonly string FamilyName;

        /// <summary>
        /// The fields are readonly and set only here, so a profile cannot change once it is built.
        /// </summary>
        public FacebookUserProfile(string userId, string appId, string token, string email, string givenName, string familyName)
        {
            UserId = userId;
            AppId = appId;
            Token = token;
            Email = email;
            GivenName = givenName;
            FamilyName = familyName;
        }

        public override string ToString()
        {
            return $"{GetType().Name}(UserId:{UserId}, AppId:{AppId}, Email:{Email}, GivenName:{GivenName}, FamilyName:{FamilyName}, Token:{Token})";
        }
    }
}
