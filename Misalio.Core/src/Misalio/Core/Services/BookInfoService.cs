/*
 * Answers price, quantity-split and description queries for ISBNs by keeping outgoing API requests
 * in memory and reusing them until they age out. Levelled requests live in per-ISBN lists indexed
 * by level. ValidateAsync builds these lists, and the refresh loop that Start runs, or a single
 * RefreshPricesAsync call, reissues them in place. GetPriceAsync uses count-based requests, which
 * are kept separately per ISBN, cart flag and condition. Each price it obtains is also written to
 * storage, so GetPriceSaved can return it later.
 */
using Misalio.Core.Interfaces;
using Misalio.Core.Interfaces.Requests;
using Misalio.Core.Models;
using Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Utils;

namespace Misalio.Core.Services
{
    /// <summary>
    /// Holds the details read from an API answer; both ISBN strings are upper-cased, so they build
    /// the same dictionary keys as ISBN.Value, which is upper-cased too.
    /// </summary>
    public class BookDescription
    {
        public readonly string ImageUrl;
        public readonly string Title;
        public readonly string BookCover;
        public readonly string ISBN10;
        public readonly string ISBN13;
        public readonly string? ErrorOrNull;

        public BookDescription(string imageUrl, string title, string isbn13, string isbn10, string bookCover, string? errorOrNull)
        {
            ImageUrl = imageUrl;
            Title = title;
            BookCover = bookCover;
            ISBN13 = isbn13.ToUpperInvariant();
            ISBN10 = isbn10.ToUpperInvariant();
            ErrorOrNull = errorOrNull;
        }
    }

    public class BookInfoService : IBookInfoService
    {
        public const double MinPrice = 0.01;

        private readonly IMisalioApiService _misalioApiService;
        private readonly IStorage _storage;

        /// <summary>
        /// Maps "{isbn}-{firstInCart}" to a list indexed by request level; once a lookup has been
        /// answered, the ISBN-10 and ISBN-13 keys refer to that same list object.
        /// </summary>
        private readonly Dictionary<string, List<IGetBookInfoRequest>> _requests = new Dictionary<string, List<IGetBookInfoRequest>>();
        /// <summary>
        /// Maps ISBN, cart flag and condition to every count-based request made for that
        /// combination, whatever count was asked.
        /// </summary>
        private readonly Dictionary<string, List<IGetBookInfoRequest2>> _fastRequests = new Dictionary<string, List<IGetBookInfoRequest2>>();

        public BookInfoService(IMisalioApiService misalioApiService, IStorage storage)
        {
            _misalioApiService = misalioApiService;
            _storage = storage;
        }

        /// <summary>
        /// Stores under a key built from the ISBN-13 value, so GetPriceSaved with the same number
        /// reads the price back.
        /// </summary>
        public void SavePrice(ISBN13 isbn13, double price)
        {
            _storage.SaveDouble($"price_for_isbn_{isbn13.Value}", price);
        }
        public double GetPriceSaved(ISBN13 isbn)
        {
            return _storage.LoadDouble($"price_for_isbn_{isbn.Value}");
        }

        /// <summary>
        /// Gets or creates the bucket; the key joins the ISBN, True or False and the condition name
        /// with hyphens, so each combination of the three has its own list.
        /// </summary>
        private List<IGetBookInfoRequest2> GetReq2(string isbn, bool firstInCart, ConditionTypes condition)
        {
            string key = $"{isbn}-{firstInCart}-{condition}";
            if (!_fastRequests.TryGetValue(key, out List<IGetBookInfoRequest2>? list))
                _fastRequests[key] = list = new List<IGetBookInfoRequest2>();
            return list;
        }
        private void SaveReq2(IGetBookInfoRequest2 req)
        {
            GetReq2(req.ISBN, req.FirstInCart, req.Condition).Add(req);
        }

        private List<IGetBookInfoRequest> GetReqList(ISBN isbn, bool firstInCart)
        {
            string key = $"{isbn.Value}-{firstInCart}";
            if (!_requests.TryGetValue(key, out List<IGetBookInfoRequest>? list))
                _requests[key] = list = new List<IGetBookInfoRequest>();
            return list;
        }
        private void SaveReq(IGetBookInfoRequest req)
        {
            // Filed under the number the refresh asked for, a key of the list it refreshes.
            var list = GetReqList(ISBN.Parse(req.ISBN!), req.FirstInCart);
            // A refreshed request only replaces the slot it came from; if ValidateAsync has since
            // cut the list below that level, the result is dropped rather than appended.
            if (req.Level < list.Count)
            {
                list[req.Level] = req;
            }
        }
        /// <summary>
        /// The answer's ISBN-13, or the number asked for when the request failed.
        /// </summary>
        private static ISBN AskedOrAnswered(IGetBookInfoRequest req)
            => req.ResponseISBN13 != null ? req.ResponseISBN13 : ISBN.Parse(req.ISBN!);

        /// <summary>
        /// Registers the same list under the answer's ISBN-10 and ISBN-13 keys, so a later query by
        /// either form reaches the cached levels instead of starting a new list.
        /// </summary>
        private void LinkReqList(string isbn10, string isbn13, bool firstInCart, List<IGetBookInfoRequest> list)
        {
            if (!_requests.TryGetValue(isbn13, out List<IGetBookInfoRequest>? l1) || l1 != list)
                _requests[$"{isbn13}-{firstInCart}"] = list;
            if (!_requests.TryGetValue(isbn10, out List<IGetBookInfoRequest>? l2) || l2 != list)
                _requests[$"{isbn10}-{firstInCart}"] = list;
        }

        /// <summary>
        /// Runs until the token is cancelled: every 10 seconds, each cached level request answered
        /// more than 5 minutes ago is sent again. Being async void, it returns to its caller at the
        /// first await; cancellation during the delay and any other exception both end the loop
        /// without reporting.
        /// </summary>
        public async void Start(CancellationToken token)
        {
            // Reused across rounds; RefreshPricesInternalAsync clears it once its requests are
            // filed.
            List<IGetBookInfoRequest> tmp = new List<IGetBookInfoRequest>();
            try
            {
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(10000, token);
                    await RefreshPricesInternalAsync(tmp, DateTime.Now.AddMinutes(-5));
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs one immediate round with a stricter age limit, reissuing anything answered more
        /// than a minute ago.
        /// </summary>
        public async Task RefreshPricesAsync()
        {
            await RefreshPricesInternalAsync(new List<IGetBookInfoRequest>(), DateTime.Now.AddMinutes(-1));
        }
        private async Task RefreshPricesInternalAsync(ICollection<IGetBookInfoRequest> tmp, DateTime expire)
        {
            // Distinct is needed because LinkReqList can put one list under several keys; ToList
            // takes a snapshot, so keys added by other callers during the awaits below don't break
            // the enumeration.
            foreach (var list in _requests.Values.Distinct().ToList())
            {
                for (var level = 0; level < list.Count; level++)
                {
                    var req = list[level];
                    // Pending requests are awaited first, so ResponseTime belongs to the finished
                    // answer.
                    await req.WaitAsync();
                    if (req.ResponseTime < expire)
                    {
                        var nreq = _misalioApiService.CreateGetBookInfo(AskedOrAnswered(req), level, req.FirstInCart);
                        // Not awaited, so all stale requests go out together and are awaited as a
                        // group below.
                        nreq.SendAsync();
                        tmp.Add(nreq);
                    }
                }
            }
            if(tmp.Count == 0)
                return;
            // Every replacement must be answered before it is filed into its list slot.
            await Task.WhenAll(tmp.Select(it => it.WaitAsync()));
            foreach (var it in tmp)
            {
                SaveReq(it);
            }
            tmp.Clear();
        }

        /// <summary>
        /// Ensures the level list for this ISBN covers quantity copies. Starting at level 0, it
        /// takes each cached request or creates, sends and caches a new one, and adds its MaxCount
        /// until the total reaches quantity. For quantity 5, with MaxCount 3 at level 0 and 4 at
        /// level 1, it stops after level 1 with 7 covered. Cached levels beyond that point are kept
        /// and returned as well.
        /// </summary>
        private async Task<IReadOnlyList<IGetBookInfoRequest>> ValidateAsync(ISBN isbn, int quantity, bool firstInCart)
        {
            var list = GetReqList(isbn, firstInCart);
            int level = 0;
            for (int c = 0; c < quantity;)
            {
                IGetBookInfoRequest req;
                if (level < list.Count)
                {
                    req = list[level];
                }
                else
                {
                    req = _misalioApiService.CreateGetBookInfo(isbn, level, firstInCart);
                    list.Add(req);
                    // Sent before linking because the ISBN-10 and ISBN-13 used as extra keys come
                    // from the answer's description.
                    await req.SendAsync();
                    LinkReqList(req.BookDescription.ISBN10, req.BookDescription.ISBN13, firstInCart, list);
                }
                await req.WaitAsync();
                // A level that offers nothing ends the walk, and it and any later levels are cut
                // off. Level 0 is the exception and stays, so a call with quantity 1 always leaves
                // at least one entry.
                if (req.MaxCount < 1)
                {
                    if (level > 0)
                    {
                        list.RemoveRange(level, list.Count - level);
                    }
                    break;
                }
                c += req.MaxCount;
                // When the service reports no further level, any cached deeper levels are removed.
                if (!req.HasNextLevel)
                {
                    if (level + 1 < list.Count)
                    {
                        list.RemoveRange(level + 1, list.Count - level - 1);
                    }
                    break;
                }
                level++;
            }
            return list;
        }

        private static void FixISBN(ref string isbn)
        {
            isbn = isbn.ToUpperInvariant();
        }

        /// <summary>
        /// On an error, the result is a zero price and count plus the message. Otherwise the price
        /// for the edition is also saved under the answered ISBN-13, and the count returned is the
        /// one the service answered, which may be less than requested.
        /// </summary>
        private (double price, int count, string?) PreparePriceResult(IGetBookInfoRequest2 req, EditionTypes edition)
        {
            if (req.ErrorOrNull != null)
            {
                Console.WriteLine($"req.ErrorOrNull:{req.ErrorOrNull}");
                return (0, 0, req.ErrorOrNull);
            }
            double ret = req.GetPrice(edition);
            SavePrice(req.ResponseISBN13, ret);
            return (ret, req.ResponseCount, null);
        }

        /// <summary>
        /// Answered entries older than one minute are discarded first. A request for the same count is
        /// reused even while pending. Otherwise all pending ones are awaited and matched by
        /// ResponseCount, since the returned count may differ from the requested one.
        /// </summary>
        public async Task<(double price, int count, string? errorOrNull)> GetPriceAsync(ISBN isbn, int count, ConditionTypes condition, EditionTypes edition, bool firstInCart)
        {
            // Example: an earlier call for 10 that was answered with 7 is missed by the first
            // search, but after every pending request finishes, the second search matches a new
            // call for 7 to it.
            var list = GetReq2(isbn.Value, firstInCart, condition);
            var expire = DateTime.Now.AddMinutes(-1);
            // Only completed requests can expire; pending ones stay, so concurrent callers can
            // join them.
            list.RemoveAll(it => it.IsCompleted && it.ResponseTime < expire);
            var exreq = list.FirstOrDefault(it => it.RequestCount == count);
            if (exreq is not null)
            {
                await exreq.WaitAsync();
                return PreparePriceResult(exreq, edition);
            }

            // Pending requests must finish before their ResponseCount can be compared.
            await Task.WhenAll(list.Select(it => it.WaitAsync()));

            exreq = list.FirstOrDefault(it => it.ResponseCount == count);
            if (exreq is not null)
            {
                return PreparePriceResult(exreq, edition);
            }

            var req = _misalioApiService.CreateGetBookInfo2(isbn, firstInCart, count, condition);
            // Cached before sending, so a concurrent call for the same count finds it by
            // RequestCount and awaits it instead of sending another.
            SaveReq2(req);
            await req.SendAsync();
            return PreparePriceResult(req, edition);
        }

        /// <summary>
        /// Splits quantity into per-level amounts, each capped by that level's MaxCount. With
        /// MaxCount 3 and 4, quantity 5 gives [3, 2]. If the levels run out first, as with a single
        /// level of 3, the parts add up to less than quantity ([3]).
        /// </summary>
        public async Task<IReadOnlyList<int>> SplitByLevelsAsync(ISBN isbn, int quantity, bool firstInCart)
        {
            var list = await ValidateAsync(isbn, quantity, firstInCart);
            var sp = new List<int>();
            var quantityLeft = quantity;
            for (int i = 0; quantityLeft > 0; i++)
            {
                if (i >= list.Count)
                    break;
                var req = list[i];
                sp.Add(Math.Min(quantityLeft, req.MaxCount));
                quantityLeft -= req.MaxCount;
            }
            return sp;
        }

        /// <summary>
        /// Sends a fresh search on every call; the result is not cached in either dictionary.
        /// </summary>
        public async Task<BookDescription> SearchAsync(ISBN isbn, bool firstInCart)
        {
            var req = _misalioApiService.CreateSearch(isbn, firstInCart);
            await req.SendAsync();
            return req.BookDescription;
        }

        /// <summary>
        /// ValidateAsync with quantity 1 leaves at least level 0 in the list, so index 0 is
        /// present.
        /// </summary>
        public async Task<BookDescription> GetBookDescriptionAsync(ISBN isbn, bool firstInCart)
        {
            var list = await ValidateAsync(isbn, 1, firstInCart);
            return list[0].BookDescription;
        }
    }
}
