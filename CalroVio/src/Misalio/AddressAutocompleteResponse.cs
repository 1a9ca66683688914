/*
 * Shape of an address-autocomplete reply: a result with status and text, plus a list of
 * suggestions.
 */
using AKJson;

namespace Misalio
{
    [Serializable]
    public class AddressAutocompleteResponse
    {
        [Serializable]
        public Result result;

        [Serializable]
        public class Payload
        {
            /// <summary>
            /// Each suggestion pairs a free-form description with separate city, state and country
            /// strings.
            /// </summary>
            [Serializable]
            public string description;
            [Serializable]
            public string city;
            [Serializable]
            public string state;
            [Serializable]
            public string country;
        }

        [Serializable]
        public class Result
        {
            [Serializable]
            public string status;
            [Serializable]
            public string text;

            [Serializable]
            public List<Payload> payload;
        }
    }
}
