/*
 * Declares the book lookup contract: a background refresh started with a cancellation token or run
 * once, searches and descriptions by ISBN, prices for a count and condition, splitting of a
 * quantity across levels, and the last stored price.
 */
using Misalio.Core.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Utils;

namespace Misalio.Core.Services
{
    public interface IBookInfoService
    {
        void Start(CancellationToken token);
        Task RefreshPricesAsync();
        Task<BookDescription> SearchAsync(ISBN isbn, bool firstInCart);
        Task<(double price, int count, string? errorOrNull)> GetPriceAsync(ISBN isbn, int quantity, ConditionTypes condition, EditionTypes edition, bool firstInCart);
        Task<BookDescription> GetBookDescriptionAsync(ISBN isbn, bool firstInCart);
        Task<IReadOnlyList<int>> SplitByLevelsAsync(ISBN isbn, int quantity, bool firstInCart);
        double GetPriceSaved(ISBN13 isbn);
    }
}
