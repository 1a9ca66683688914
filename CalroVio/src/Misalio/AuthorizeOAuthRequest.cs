/*
 * Sign-in data for a social provider: identity fields, one token field per provider, and the
 * user's name parts. It is marked for both input and output serialization.
 */
using AKJson;

namespace Misalio
{
    [Serializable(SerializableModes.OptIn | SerializableModes.Input | SerializableModes.Output)]
    public class AuthorizeOAuthRequest
    {
        public string email { get; set; }
        public string secret { get; set; }
        public string socialId { get; set; }
        public string provider { get; set; }
        public string apple_token { get; set; }
        public string facebook_token { get; set; }
        public string family_name { get; set; }
        public string given_name { get; set; }
    }
}
