/*
 * Reply to a promo check: status and text, and a payload with the bonus id and its amount.
 */
using AKJson;

namespace Misalio
{
    [Serializable]
    public class CheckPromoResponse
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
                /// <summary>
                /// The bonus identifier that SubmitRequest.bonusId can carry when the order is
                /// sent.
                /// </summary>
                [Serializable]
                public string bonusId;

                [Serializable]
                public double bonusAmount; // amount of the bonus value
            }
        }
    }
}
