/*
 * Reply to an order submission. Besides status and text, it returns the new order's id and its
 * ship-by value.
 */
using AKJson;

namespace Misalio
{
    [Serializable]
    public class SubmitResponse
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
                public string orderId;
                [Serializable]
                public string shipBy;
            }
        }
    }
}
