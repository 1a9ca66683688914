/*
 * Creates the API request objects that BookInfoService uses: count-based price lookups, per-level
 * lookups and one-off searches.
 */
using Misalio.Core.Interfaces.Requests;
using Misalio.Core.Models;
using Utils;

namespace Misalio.Core.Interfaces
{
    public interface IMisalioApiService
    {
        IGetBookInfoRequest2 CreateGetBookInfo2(ISBN isbn, bool firstInCart, int count, ConditionTypes condition);
        IGetBookInfoRequest CreateGetBookInfo(ISBN isbn, int level, bool firstInCart);
        IGetBookInfoRequest CreateSearch(ISBN isbn, bool firstInCart);
    }
}
