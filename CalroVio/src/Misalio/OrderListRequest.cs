/*
 * Paged order-list request for a user and token.
 */
using AKJson;

namespace Misalio
{
    [Serializable(SerializableModes.OptIn | SerializableModes.Input)]
    public class OrderListRequest
    {
        [Serializable]
        public string token;
        [Serializable]
        public string userId;
        [Serializable]
        public int page;
        /// <summary>
        /// Unless the caller sets it, each page asks for six orders.
        /// </summary>
        [Serializable]
        public int perPage = 6;
    }
}
