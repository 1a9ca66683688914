/*
 * Reply shape for a paged order history. The result carries status and text and a payload holding
 * the orders plus pagination counters. Each order lists its items with counts and prices. Its
 * status string is turned into an OrderStatus through OrderStatusUtils, so the text the server
 * sends must match a display name or an enum number to map cleanly. Only the output mode is set on
 * the outer class, while the nested types use plain Serializable.
 */
using AKJson;

namespace Misalio
{
    [Serializable(SerializableModes.OptIn | SerializableModes.Output)]
    public class OrderListResponse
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
            public PayloadData payload;

            [Serializable]
            public class PayloadData
            {
                [Serializable]
                public List<OrderData> orders;
                /// <summary>
                /// The counters use snake_case names, unlike the camelCase fields elsewhere in this
                /// reply.
                /// </summary>
                [Serializable]
                public PaginationData pagination;
            }

            [Serializable]
            public class OrderData
            {
                [Serializable]
                public string orderId;
                [Serializable]
                public string shipBy;
                [Serializable]
                public string status;
                [Serializable]
                public double price;
                [Serializable]
                public string orderPlaced;
                [Serializable]
                public bool allowToRecalculate;
                [Serializable]
                public List<ItemData> items;

                /// <summary>
                /// Parses through ToOrderStatus with its AllStatuses fallback. A null status or one
                /// that matches nothing (for example "paid" in lower case) becomes AllStatuses.
                /// </summary>
                public OrderStatus GetStatus() => status.ToOrderStatus();
            }

            [Serializable]
            public class ItemData
            {
                [Serializable]
                public string isbn13;
                [Serializable]
                public string title;
                [Serializable]
                public int count;
                [Serializable]
                public double price;
                /// <summary>
                /// Per-item counts of open and closed dispute messages.
                /// </summary>
                [Serializable]
                public int openedDisputeMessages;
                [Serializable]
                public int closedDisputeMessages;
            }

            [Serializable]
            public class PaginationData
            {
                [Serializable]
                public int current_page;
                [Serializable]
                public int per_page;
                [Serializable]
                public int total;
                [Serializable]
                public int total_pages;
            }
        }
    }
}
