/*
 * Holds the credentials and validated profile of a signed-in user, with shortcuts to the name and
 * email in that profile.
 */
namespace Misalio
{
    /// <summary>
    /// Temporary class to bridge MisalioApi between Xamarin and Maui
    /// </summary>
    public class Session
    {
        public readonly string userId;
        public readonly string token;

        public ValidateUserResponse.Result.Payload User { get; }

        /// <summary>
        /// These read through User.data, so they throw a NullReferenceException if the profile or
        /// its data is null.
        /// </summary>
        public string FirstName => User.data.firstName;
        public string LastName => User.data.lastName;
        public string Email => User.data.email;

        public Session(string userId, string token, ValidateUserResponse.Result.Payload user)
        {
            this.userId = userId;
            this.token = token;
            User = user;
        }
    }
}
