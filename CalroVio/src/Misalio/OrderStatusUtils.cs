/*
 * Maps OrderStatus values to and from text. A cached table pairs every enum value with its display
 * string, and parsing scans that table for a display-name or numeric-string match.
 */
namespace Misalio
{
    internal static class OrderStatusUtils
    {
        /// <summary>
        /// Built once from Enum.GetValues and held for the life of the program. The parser checks
        /// entries in this list order, so the first match wins.
        /// </summary>
        public static IReadOnlyList<(OrderStatus order, string str)> All =
            Enum.GetValues<OrderStatus>().Select(it => (it, it.ToHumanString())).ToList();

        /// <summary>
        /// Shorthand that falls back to AllStatuses when nothing matches.
        /// </summary>
        public static OrderStatus ToOrderStatus(this string self) => self.ToOrderStatus(OrderStatus.AllStatuses);
        /// <summary>
        /// Matches either the display text or the numeric value as a string, e.g. "Paid" or its
        /// number; anything else returns defaultValue.
        /// </summary>
        public static OrderStatus ToOrderStatus(this string self, OrderStatus defaultValue)
        {
            foreach (var (order, str) in All)
            {
                // Comparison is exact and case-sensitive. "On hold" matches, but "on hold" or
                // "OnHold" falls through to defaultValue.
                if (self == str
                    || self == ((int)order).ToString())
                {
                    return order;
                }
            }

            return defaultValue;
        }

        public static string ToHumanString(this OrderStatus self)
        {
            switch (self)
            {
                case OrderStatus.AllStatuses: return "All statuses";
                case OrderStatus.ApprovedForShipping: return "Approved for shipping";
                case OrderStatus.Received: return "Received";
                case OrderStatus.Processed: return "Processed";
                case OrderStatus.Paid: return "Paid";
                case OrderStatus.OnHold: return "On hold";
                case OrderStatus.Canceled: return "Canceled";
            }
            // Any enum value not listed above displays as "-". If several do, ToOrderStatus("-")
            // returns whichever comes first in All.
            return "-";
        }
    }
}
