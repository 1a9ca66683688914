using Services;
using Utils;

namespace Misalio.Storyboards
{
    /// <summary>
    /// What the checkout steps share: the session, the account as the server knows it, the
    /// sign-in profiles and what the user typed in step 1.
    /// </summary>
    class CheckoutParams
    {
        public Session Session { get; }
        public ValidateUserResponse.Result.Payload Payload { get; set; }
        public GoogleHelperUserProfile GoogleProfile { get; }
        public FacebookUserProfile FacebookProfile { get; }

        public ValidateUserResponse.Result.Payload.PayloadData User => Payload?.data;

        public string FirstNameEntry { get; set; }
        public string LastNameEntry { get; set; }
        public string PhoneEntry { get; set; }
        public string EmailEntry { get; set; }

        /// <summary>
        /// An account without a usable e-mail (a social sign-in may withhold it) must give one.
        /// </summary>
        public bool IsEmailRequired => !(User?.email).IsEmail();

        public CheckoutParams(Session session, ValidateUserResponse.Result.Payload payload, GoogleHelperUserProfile googleProfile, FacebookUserProfile facebookProfile)
        {
            Session = session;
            Payload = payload;
            GoogleProfile = googleProfile;
            FacebookProfile = facebookProfile;
        }
    }
}
