/*
 * Runs the app's API client and book price service against the server fixture shared through the
 * "server" collection. Most account tests register a fresh address from NewEmail and sign in
 * through RegisterAndSignInAsync, so they share no user state. The social sign-in test instead
 * derives its identity from the fixture's host. Covered areas are book lookup and pricing, profile
 * completion and stored sessions, promos, order submission, listing, filtering and recalculation,
 * refused orders, and address suggestions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalroVio.Tests.Helpers;
using global::Misalio;
using global::Misalio.Misalio.Model.Requests;
using Misalio.Core.Models;
using Misalio.Core.Services;
using Utils;
using Xunit;

namespace CalroVio.Tests.Server;

/// <summary>
/// The app's API client and price service against the web service stand-in.
/// </summary>
[Collection("server")]
public class ApiTests(ServerFixture server)
{
    /// <summary>
    /// The Guid in "N" format is 32 hex digits with no hyphens, so every call gives an address no
    /// earlier registration has used.
    /// </summary>
    private static string NewEmail() => $"user{Guid.NewGuid():N}@example.com";

    /// <summary>
    /// Registers and signs in with the same fixed password, then validates the returned user ID and
    /// token, so the Session already carries the user's profile flags.
    /// </summary>
    private static async Task<Session> RegisterAndSignInAsync(string email)
    {
        await MisalioApi.Register(email, "secret1", null);
        var login = await MisalioApi.Login(email, "secret1");
        return new Session(login.userId, login.token, await MisalioApi.ValidateUser(login.userId, login.token));
    }

    [Fact]
    public async Task BookIsFoundAndPricedByLevelThroughThePriceService()
    {
        var service = new BookInfoService(new MisalioApiService(), new MemoryStorage());

        var book = await service.SearchAsync(ISBN.Parse("0306406152"), true);
        // The ten-digit form is accepted, both forms come back and there is no error.
        Assert.Equal(("9780306406157", "0306406152", null), (book.ISBN13, book.ISBN10, book.ErrorOrNull));

        Assert.Equal(new[] { 2, 2 }, await service.SplitByLevelsAsync(ISBN.Parse("9780306406157"), 4, false));
        var (price, count, error) = await service.GetPriceAsync(ISBN.Parse("9780306406157"), 9, ConditionTypes.Good, EditionTypes.CurrentEdition, false);
        // Nine copies are asked for, but the asserted count is five. They are priced as two at
        // 4.25 and three at 2.125, 14.875 in all, compared to two decimal places.
        Assert.Equal((5, null), (count, error));
        Assert.Equal(2 * 4.25 + 3 * 2.125, price, 2);

        // A well-formed ISBN the service doesn't know yields an error text rather than an
        // exception.
        var unknown = await service.SearchAsync(ISBN.Parse("9781234567897"), false);
        Assert.Equal("ISBN not found", unknown.ErrorOrNull);
    }

    [Fact]
    public async Task RegisteredUserSignsInCompletesProfileAndKeepsSession()
    {
        var email = NewEmail();
        var session = await RegisterAndSignInAsync(email);
        // A fresh account has no profile yet, so it is flagged incomplete until UserUpdate fills
        // it.
        Assert.True(session.User.incomplete);
        Assert.Equal(email, session.Email);

        await MisalioApi.UserUpdate(session, email, "Ann", "Lee", "USA", "100 Main Street", null, "Springfield", "IL", "62701", "5550100");
        var user = await MisalioApi.ValidateUser(session);
        Assert.False(user.incomplete);
        Assert.Equal(("Ann", "62701"), (user.data.firstName, user.data.zip));

        var storage = new MemoryStorage();
        var sessions = new SessionManager(storage);
        var kept = await sessions.UpdateSessionAsync(session.userId, session.token);
        Assert.Equal(session.userId, kept.userId);
        // A second SessionManager over the same MemoryStorage finds the session, so the session
        // lives in the storage and not in the manager instance.
        Assert.Equal(session.userId, (await new SessionManager(storage).GetValidSessionAsync()).userId);

        // Once the account exists, a wrong password, a repeat registration and a wrong token are
        // all refused.
        await Assert.ThrowsAsync<Exception>(() => MisalioApi.Login(email, "wrong"));
        await Assert.ThrowsAsync<Exception>(() => MisalioApi.Register(email, "secret1", null));
        Assert.False(await MisalioApi.ValidateToken(session.userId, "bad"));
    }

    [Fact]
    public async Task SocialSignInFindsTheSameUserAgain()
    {
        // The lambda builds a new request for each call. The host's colon becomes a hyphen so the
        // host and port fit in the email's local part.
        var request = () => new AuthorizeOAuthRequest { socialId = "g-" + server.Host, email = "g" + server.Host.Replace(':', '-') + "@example.com", provider = "google", given_name = "Gail" };

        var first = await MisalioApi.AuthorizeOAuth(request(), null);
        var second = await MisalioApi.AuthorizeOAuth(request(), null);

        // Signing in twice with the same social ID resolves to one user, whose first name comes
        // from given_name.
        Assert.Equal(first.userId, second.userId);
        Assert.Equal("Gail", (await MisalioApi.ValidateUser(first.userId, first.token)).data.firstName);
    }

    [Fact]
    public async Task SubmittedOrderIsListedFilteredAndRecalculatedOnce()
    {
        var session = await RegisterAndSignInAsync(NewEmail());
        // For a total of 20 and two items, BOOKS5 yields bonus "5" worth 5.0, while an unknown
        // code throws.
        var promo = await MisalioApi.CheckPromo("BOOKS5", session.userId, 20, 2);
        Assert.Equal(("5", 5.0), (promo.bonusId, promo.bonusAmount));
        await Assert.ThrowsAsync<Exception>(() => MisalioApi.CheckPromo("NOPE", session.userId, 20, 2));
        Assert.Equal(5.0, await MisalioApi.MinTotalSafeAsync());
        // The online monitor's call leaves no subscription behind.
        Assert.False(((System.Reactive.Subjects.BehaviorSubject<bool>)InternetStatusMonitor.Online).HasObservers);

        var submitted = await MisalioApi.Submit(new SubmitRequest
        {
            userId = session.userId, token = session.token, payType = "check", bonusId = promo.bonusId,
            products = new()
            {
                new SubmitRequest.Product { isbn13 = "9780131103627", qty = 1, level = 0, condition = "good", edition = "default" },
                new SubmitRequest.Product { isbn13 = "9780306406157", qty = 2, level = 0, condition = "acceptable", edition = "default" }
            }
        }, null);

        var orders = await MisalioApi.GetOrdersAsync(session, 1, 6, null, OrderStatus.AllStatuses);
        // The account is new, so Single also proves nothing else was listed.
        var order = Assert.Single(orders.orders);
        // The asserted price is 15.8 + 6.2 + 5 = 27, and the order is already ApprovedForShipping.
        Assert.Equal((submitted.orderId, 15.8 + 6.2 + 5, OrderStatus.ApprovedForShipping), (order.orderId, order.price, order.GetStatus()));
        Assert.Equal(2, order.items.Count);
        // A search text matching nothing, or the Paid filter, each leave the list empty.
        Assert.Empty((await MisalioApi.GetOrdersAsync(session, 1, 6, "nothing", OrderStatus.AllStatuses)).orders);
        Assert.Empty((await MisalioApi.GetOrdersAsync(session, 1, 6, null, OrderStatus.Paid)).orders);

        // Recalculation succeeds once; a second call on the same order throws.
        Assert.Equal("success", (await MisalioApi.RecalculateAsync(session, order.orderId)).status);
        await Assert.ThrowsAsync<Exception>(() => MisalioApi.RecalculateAsync(session, order.orderId));
    }

    [Fact]
    public async Task OrderBelowMinimumOrWithPayPalNotConnectedIsRefused()
    {
        var session = await RegisterAndSignInAsync(NewEmail());
        // A local function, so both calls send the same single-copy order and differ only in pay
        // type.
        SubmitRequest Request(string payType) => new()
        {
            userId = session.userId, token = session.token, payType = payType,
            products = new() { new SubmitRequest.Product { isbn13 = "9781861972712", qty = 1, level = 0, condition = "acceptable" } }
        };

        var small = await Assert.ThrowsAsync<Exception>(() => MisalioApi.Submit(Request("check"), null));
        // One acceptable copy of this book falls under the minimum order amount, which the message
        // names.
        Assert.StartsWith("Your minimum order amount", small.Message);
        await Assert.ThrowsAsync<Exception>(() => MisalioApi.Submit(Request("paypal"), null));
    }

    [Fact]
    public async Task AddressSuggestionsMatchTheInputInTheCountry()
    {
        var session = await RegisterAndSignInAsync(NewEmail());

        var found = await MisalioApi.GetAddressAutocompleteAsync(session, "main", "USA");

        // Exactly one suggestion matches "main" in the USA, and its city and state come apart from
        // the description.
        Assert.Equal(("100 Main Street, Springfield, IL, USA", "Springfield", "IL"), (found.Single().description, found.Single().city, found.Single().state));
        Assert.Empty(await MisalioApi.GetAddressAutocompleteAsync(session, "main", "CAN"));
    }
}
