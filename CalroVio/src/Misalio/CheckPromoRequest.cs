/*
 * Promo-code check request: the code, the user, and the order's total amount and item count.
 */
using AKJson;

namespace Misalio
{
    [Serializable]
    public class CheckPromoRequest
    {
        [Serializable]
        public string code;
        [Serializable]
        public string userId;
        [Serializable]
        public double orderTotal;
        [Serializable]
        public int orderTotalCount;
    }
}
