/*
 * Two small immutable parameter objects: one holds a promo title and body, the other a session,
 * total and order ID, each set once by its constructor.
 */
namespace Misalio.Storyboards
{
    class NotificationParams
    {
        public readonly string PromoTitle;
        public readonly string PromoBody;
        public NotificationParams(string promoTitle, string promoBody)
        {
            PromoTitle = promoTitle;
            PromoBody = promoBody;
        }
    }

    class ThankYouParams
    {
        public Session Session { get; }
        public double   Total  { get; }
        public string   OrderId { get; }
        /// <summary>
        /// Arguments are stored as given, with no validation, so a null session or order ID passes
        /// through unchanged.
        /// </summary>
        public ThankYouParams(Session session, double total, string   orderId) { this.Session = session; Total = total; OrderId = orderId; }
    }

}
