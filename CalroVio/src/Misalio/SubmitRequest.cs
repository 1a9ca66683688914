/*
 * Order submission: user credentials, payment type, a PayPal email and an optional bonus id from a
 * promo check. Each product line gives the ISBN, quantity, level, condition and edition.
 */
using AKJson;

namespace Misalio
{
    [Serializable]
    public class SubmitRequest
    {
        [Serializable]
        public string userId;
        [Serializable]
        public string token;
        [Serializable]
        public string payType;
        [Serializable]
        public string paypalEmail;
        [Serializable]
        public string bonusId;
        [Serializable]
        public List<Product> products;

        /// <summary>
        /// Products use opt-in input mode with properties, unlike the enclosing class.
        /// </summary>
        [Serializable(SerializableModes.OptIn | SerializableModes.Input)]
        public class Product
        {
            public string isbn13 { get; set; }
            public int qty { get; set; }
            public int level { get; set; }
            public string condition { get; set; }
            public string edition { get; set; }
        }
    }
}
