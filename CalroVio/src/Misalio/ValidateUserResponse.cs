/*
 * User-validation reply that the session code uses as the signed-in profile. The payload holds the
 * contact, address and PayPal fields, an incomplete flag, and meta data with a PayPal identity
 * URL. Session keeps the payload and reads its names and email from data.
 */
using AKJson;

namespace Misalio
{
    [Serializable]
    public class ValidateUserResponse
    {
        [Serializable]
        public Result result;

        [Serializable]
        public class Result
        {
            [Serializable]
            public string status;
            [Serializable]
            public string text;

            [Serializable]
            public Payload payload;

            [Serializable]
            public class Payload
            {
                [Serializable]
                public PayloadData data;

                /// <summary>
                /// Starts as true, so the profile counts as incomplete unless the reply sets this
                /// field to false.
                /// </summary>
                [Serializable]
                public bool incomplete = true;

                /// <summary>
                /// Still deserialized, but marked obsolete in favour of incomplete.
                /// </summary>
                [Serializable, Obsolete("use 'incomplete' instead")]
                public bool valid;

                [Serializable]
                public PayloadMeta meta;

                [Serializable]
                public class PayloadData
                {
                    [Serializable] public string userId;

                    [Serializable] public string email;

                    [Serializable] public string firstName;

                    [Serializable] public string lastName;

                    [Serializable] public string address1;

                    [Serializable] public string address2;

                    [Serializable] public string country;

                    [Serializable] public string city;

                    [Serializable] public string state;

                    [Serializable] public string zip;

                    [Serializable] public string phone;

                    [Serializable]
                    public string paypalEmail;

                    /// <summary>
                    /// Whether the PayPal address above has been confirmed.
                    /// </summary>
                    [Serializable]
                    public bool paypalEmailConfirmed;
                }

                [Serializable]
                public class PayloadMeta
                {
                    /// <summary>
                    /// A URL string for PayPal identity, carried apart from the profile data.
                    /// </summary>
                    [Serializable]
                    public string paypalIdentityUrl;
                }
            }
        }
    }
}
