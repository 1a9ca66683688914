/*
 * Unit tests for BookInfoService, driven by a fake API. The fake answers per-level requests at
 * once from an array of copy counts and holds price requests open until the test calls Answer. The
 * tests check how a quantity is split over price levels, that a repeated price query shares one
 * in-flight request and saves its result, and how the private refresh reacts when the level list
 * shrinks or an earlier request failed. Refresh reaches the non-public RefreshPricesInternalAsync
 * by reflection, so renaming it or changing its parameters breaks these tests only at run time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalroVio.Tests.Helpers;
using Misalio.Core.Interfaces;
using Misalio.Core.Interfaces.Requests;
using Misalio.Core.Models;
using Misalio.Core.Services;
using Utils;
using Xunit;

namespace CalroVio.Tests.Misalio;

public class BookInfoServiceTests
{
    /// <summary>
    /// Answers level requests from a list of copies per level; price requests wait for Answer.
    /// </summary>
    private class FakeApi : IMisalioApiService
    {
        /// <summary>
        /// Copies at each level index. A request for level i gets Levels[i] as MaxCount and has a
        /// next level while i+1 is still in range.
        /// </summary>
        public int[] Levels = { 2, 2, 3 };
        /// <summary>
        /// When set, level requests report the error "offline" instead of counts.
        /// </summary>
        public bool Fail;
        /// <summary>
        /// One "isbn/level" entry per created level request, so tests can count which levels were
        /// fetched and in what order.
        /// </summary>
        public readonly List<string> LevelCalls = new();
        public readonly List<PriceRequest> PriceRequests = new();

        public IGetBookInfoRequest CreateGetBookInfo(ISBN isbn, int level, bool firstInCart)
        {
            LevelCalls.Add($"{isbn.Value}/{level}");
            return new LevelRequest(this, isbn.Value, level, firstInCart);
        }

        /// <summary>
        /// A search is the same as a request for level 0.
        /// </summary>
        public IGetBookInfoRequest CreateSearch(ISBN isbn, bool firstInCart) => CreateGetBookInfo(isbn, 0, firstInCart);

        public IGetBookInfoRequest2 CreateGetBookInfo2(ISBN isbn, bool firstInCart, int count, ConditionTypes condition)
        {
            var request = new PriceRequest(isbn.Value, firstInCart, count, condition);
            PriceRequests.Add(request);
            return request;
        }
    }

    private class LevelRequest(FakeApi api, string isbn, int level, bool firstInCart) : IGetBookInfoRequest
    {
        public DateTime ResponseTime { get; set; }
        public string? ErrorOrNull { get; private set; }
        public string? ISBN => isbn;
        public int Level => level;
        public bool FirstInCart => firstInCart;
        public int MaxCount { get; private set; }
        public bool HasNextLevel { get; private set; }
        public BookDescription BookDescription { get; private set; } = null!;
        public ISBN13 ResponseISBN13 { get; private set; } = null!;

        public Task SendAsync()
        {
            if (api.Fail)
                ErrorOrNull = "offline";
            else
            {
                // Levels past the array answer 0 copies. With {2,2,3}, level 2 gives 3 and has no
                // next level.
                MaxCount = level < api.Levels.Length ? api.Levels[level] : 0;
                HasNextLevel = level + 1 < api.Levels.Length;
                ResponseISBN13 = ISBN13.Parse("9780306406157");
            }
            // On failure ResponseISBN13 stays null, so the description falls back to the requested
            // ISBN and carries the error.
            BookDescription = new BookDescription("", "Book", ResponseISBN13?.Value ?? isbn, "0306406152", "-", ErrorOrNull);
            ResponseTime = DateTime.Now;
            return Task.CompletedTask;
        }

        public Task WaitAsync() => Task.CompletedTask;
        public double GetPrice(ConditionTypes condition, EditionTypes edition) => 1;
    }

    private class PriceRequest(string isbn, bool firstInCart, int count, ConditionTypes condition) : IGetBookInfoRequest2
    {
        /// <summary>
        /// Held open until Answer, so SendAsync and WaitAsync stay pending and a second caller can
        /// arrive while the first is in flight.
        /// </summary>
        private readonly TaskCompletionSource _answer = new();
        public DateTime ResponseTime { get; private set; }
        public string? ErrorOrNull => null;
        public bool IsCompleted { get; private set; }
        public string ISBN => isbn;
        public bool FirstInCart => firstInCart;
        public ConditionTypes Condition => condition;
        public int RequestCount => count;
        public int ResponseCount => count;
        public ISBN13 ResponseISBN13 => ISBN13.Parse("9780306406157");
        /// <summary>
        /// The price scales with the requested count: 2 copies give 5.0.
        /// </summary>
        public double GetPrice(EditionTypes edition) => 2.5 * count;

        public void Answer()
        {
            ResponseTime = DateTime.Now;
            IsCompleted = true;
            _answer.SetResult();
        }

        public Task SendAsync() => _answer.Task;
        public Task WaitAsync() => _answer.Task;
    }

    private static readonly ISBN Isbn10 = ISBN.Parse("0306406152");

    [Fact]
    public async Task QuantityIsSplitAcrossPriceLevels()
    {
        var api = new FakeApi();
        var service = new BookInfoService(api, new MemoryStorage());

        // Five copies fill the levels of 2 and 2 and take 1 from the third. Nine exceed the 7
        // available, so every level is filled to its maximum: 2, 2, 3.
        Assert.Equal(new[] { 2, 2, 1 }, await service.SplitByLevelsAsync(Isbn10, 5, false));
        Assert.Equal(new[] { 2, 2, 3 }, await service.SplitByLevelsAsync(Isbn10, 9, false));
        // Only three level requests exist after two splits, so the second split reused the levels
        // already fetched.
        Assert.Equal(new[] { "0306406152/0", "0306406152/1", "0306406152/2" }, api.LevelCalls);
    }

    [Fact]
    public async Task PriceAskedAgainWhileInFlightWaitsForTheSameRequestAndIsSaved()
    {
        var api = new FakeApi();
        var storage = new MemoryStorage();
        var service = new BookInfoService(api, storage);

        // Both calls start before the answer, so the service has to share the pending request
        // rather than create a second one.
        var first = service.GetPriceAsync(Isbn10, 2, ConditionTypes.Good, EditionTypes.CurrentEdition, false);
        var second = service.GetPriceAsync(Isbn10, 2, ConditionTypes.Good, EditionTypes.CurrentEdition, false);
        api.PriceRequests[0].Answer();

        Assert.Equal((5.0, 2, null), await first);
        Assert.Equal((5.0, 2, null), await second);
        Assert.Single(api.PriceRequests);
        // The price is saved under the ISBN-13 returned in the response, not the ISBN-10 that was
        // asked for.
        Assert.Equal(5.0, service.GetPriceSaved(ISBN13.Parse("9780306406157")));
    }

    private static Task Refresh(BookInfoService service)
    {
        var refresh = service.GetType().GetMethod("RefreshPricesInternalAsync", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!;
        // Invokes the method with an empty request list and a time one minute in the future.
        return (Task)refresh.Invoke(service, new object[] { new List<IGetBookInfoRequest>(), DateTime.Now.AddMinutes(1) })!;
    }

    [Fact]
    public async Task LevelsBeyondALastFirstLevelAreDroppedAfterARefresh()
    {
        var api = new FakeApi();
        var service = new BookInfoService(api, new MemoryStorage());
        Assert.Equal(new[] { 2, 2, 1 }, await service.SplitByLevelsAsync(Isbn10, 5, false));

        // With one level, level 0 is the last. After the refresh the split keeps only that level,
        // so 5 copies give just {2}.
        api.Levels = new[] { 2 };
        await Refresh(service);

        Assert.Equal(new[] { 2 }, await service.SplitByLevelsAsync(Isbn10, 5, false));
    }

    [Fact]
    public async Task FailedLevelIsRefreshedByTheNumberAskedFor()
    {
        // Level 0 fails first, so the description carries the error text.
        var api = new FakeApi { Fail = true };
        var service = new BookInfoService(api, new MemoryStorage());

        var description = await service.GetBookDescriptionAsync(Isbn10, false);
        Assert.Equal("offline", description.ErrorOrNull);

        api.Fail = false;
        await Refresh(service);

        // The refresh fetched level 0 once more. With Levels back at {2,2,3}, 3 copies split as 2
        // then 1.
        Assert.Equal(new[] { "0306406152/0", "0306406152/0" }, api.LevelCalls);
        Assert.Equal(new[] { 2, 1 }, await service.SplitByLevelsAsync(Isbn10, 3, false));
    }
}
