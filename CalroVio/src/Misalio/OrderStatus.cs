/*
 * Order status codes: AllStatuses is 0 and no member has 1.
 */
namespace Misalio;

public enum OrderStatus
{
    AllStatuses = 0,
    ApprovedForShipping = 2,
    Received = 3,
    Processed = 4,
    Paid = 5,
    OnHold = 6,
    Canceled = 7
}
