/*
 * Reply that holds the minimum order total allowed, inside the usual result envelope with status,
 * text and payload.
 */
using AKJson;

namespace Misalio
{
    [Serializable]
    public class MinTotalResponse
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
                public double minOrderTotal;
            }
        }
    }
}
