// Stand-in for the book-buyback web service that the app's MisalioApi calls: every endpoint it
// uses, and the plain pages its web view opens, on loopback over HTTPS with a certificate it
// makes itself. Books, promo codes and addresses come from data/store.json; users and orders are
// kept for the run. Settings: --urls https://localhost:PORT, --state FOLDER (certificate and
// CA bundle), --data FILE (the store).
using System.Globalization;
using System.Net;
using System.Text.Json.Nodes;
using MisalioServer;

// Builds one ASP.NET Core app whose Kestrel HTTPS defaults use the certificate from
// Certificate.LoadOrCreate, loads a Store, maps each route and then blocks in app.Run. Most JSON
// answers go through Ok or Fail, which wrap a payload or an error text in a result object whose
// status is success or error; the two price routes build that object themselves, and the online
// check and push-event routes answer with a bare 200. POST routes read their body with Body, which
// gives an empty object for text that does not parse as a JSON object, and they find the caller
// with Authorized from the body's userId and token; GET routes take the same values from the query
// string through store.FindUser. The web-view pages come from Page and Link, which HTML-encode the
// title, the link address and the link text but insert the rest of the body as given.
var builder = WebApplication.CreateBuilder(args);
var stateFolder = builder.Configuration["state"] ?? Path.Combine(Path.GetTempPath(), "misalio-server");
var certificate = Certificate.LoadOrCreate(stateFolder);
builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = certificate));
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var store = new Store(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data", "store.json"));
var invariant = CultureInfo.InvariantCulture;

IResult Ok(object? payload = null) => Results.Json(new { result = new { status = "success", text = "", payload } });
IResult Fail(string text) => Results.Json(new { result = new { status = "error", text } });
async Task<JsonNode> Body(HttpRequest request)
{
    var text = await new StreamReader(request.Body).ReadToEndAsync();
    try
    {
        return JsonNode.Parse(text) as JsonObject ?? new JsonObject();
    }
    catch (System.Text.Json.JsonException)
    {
        return new JsonObject();
    }
}
string? Str(JsonNode? node, string key) => node?[key] is JsonValue value ? value.ToString() : null;
double Num(JsonNode? node, string key) => double.TryParse(Str(node, key), NumberStyles.Float, invariant, out var value) ? value : 0;
User? Authorized(JsonNode body) => store.FindUser(Str(body, "userId"), Str(body, "token"));
string Host(HttpRequest request) => "https://" + request.Host;
IResult Page(string title, string body) => Results.Content($"<html><head><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>", "text/html");
string Link(string href, string text) => $"<p><a href=\"{WebUtility.HtmlEncode(href)}\">{WebUtility.HtmlEncode(text)}</a></p>";
object UserData(User user) => new
{
    userId = user.UserId, email = user.Email, firstName = user.FirstName, lastName = user.LastName, address1 = user.Address1, address2 = user.Address2,
    country = user.Country, city = user.City, state = user.State, zip = user.Zip, phone = user.Phone,
    paypalEmail = user.PaypalEmail, paypalEmailConfirmed = user.PaypalEmailConfirmed
};
object OrderData(Order order) => new
{
    orderId = order.OrderId, shipBy = order.ShipBy, status = order.Status.ToString(invariant), price = order.Price, orderPlaced = order.OrderPlaced,
    allowToRecalculate = order.AllowToRecalculate,
    items = order.Items.GroupBy(it => it.Isbn13).Select(it => new
    {
        isbn13 = it.Key, title = it.First().Title, count = it.Sum(x => x.Count), price = Math.Round(it.Sum(x => x.Price), 2),
        openedDisputeMessages = 0, closedDisputeMessages = 0
    })
};
double LinePrice(Book book, string condition, int count) => Math.Round(Store.Split(book, count).Sum(it => book.Price(condition, it.Level) * it.Count), 2);

// Online check: only the Date header of the answer is read.
app.MapMethods("/", new[] { "HEAD", "GET" }, () => Results.Ok());
app.MapGet("/images/cover.png", () => Results.Bytes(Convert.FromBase64String(
    "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="), "image/png"));

// Prices: one level of a book, and the line total for a count in a condition.
app.MapGet("/api/price/sell/{isbn}", (string isbn, string? key, int? level, HttpRequest request) =>
{
    if (string.IsNullOrEmpty(key))
        return Fail("Missing key");
    if (store.FindBook(isbn) is not { } book)
        return Fail("ISBN not found");
    var l = level ?? 0;
    var max = l < book.Levels.Count ? book.Levels[l].MaxQuantity : 0;
    return Results.Json(new
    {
        result = new
        {
            status = "success", image = Host(request) + "/images/cover.png", title = book.Title, isbn10 = book.Isbn10, isbn13 = book.Isbn13,
            max_quantity = max,
            text = new { average = book.Price("acceptable", l), good = book.Price("good", l), @new = book.Price("new", l) },
            quantity = 1, condition = 1, edition = 0, edition_price_multiplier = new { international = 0.3, teacher = 0.25 },
            level = l, price_next_level = book.Price("acceptable", l + 1), binding = book.Binding
        }
    });
});
app.MapGet("/api/full/price/sell/{isbn}", (string isbn, string? key, int? count, string? condition, HttpRequest request) =>
{
    if (string.IsNullOrEmpty(key))
        return Fail("Missing key");
    if (store.FindBook(isbn) is not { } book)
        return Fail("ISBN not found");
    if (condition is not ("acceptable" or "good" or "new"))
        return Fail("Unknown condition");
    var itemsCount = Store.Split(book, count ?? 1).Sum(it => it.Count);
    return Results.Json(new
    {
        result = new
        {
            status = "success", image = Host(request) + "/images/cover.png", title = book.Title, isbn10 = book.Isbn10, isbn13 = book.Isbn13,
            price = LinePrice(book, condition, itemsCount), items_count = itemsCount,
            edition_price_multiplier = new { international = 0.3, teacher = 0.25 }, binding = book.Binding
        }
    });
});

// Users.
app.MapPost("/api/user/register", async (HttpRequest request) =>
{
    var body = await Body(request);
    var email = Str(body, "email") ?? "";
    var (zip, phone) = (Str(body, "zip"), Str(body, "phone"));
    if (!Store.SecretMatches(Str(body, "secret"), date => zip == null ? date : date + zip + phone))
        return Fail("Invalid secret");
    if (!email.Contains('@') || string.IsNullOrEmpty(Str(body, "password")))
        return Fail("E-mail and password are required");
    if (store.Users.Any(it => string.Equals(it.Email, email, StringComparison.OrdinalIgnoreCase)))
        return Fail("This e-mail is already registered");
    var user = store.AddUser(email);
    user.Password = Str(body, "password")!;
    (user.FirstName, user.LastName) = (Str(body, "firstName") ?? "", Str(body, "lastName") ?? "");
    (user.Address1, user.Address2, user.City, user.State) = (Str(body, "address1") ?? "", Str(body, "address2") ?? "", Str(body, "city") ?? "", Str(body, "state") ?? "");
    (user.Zip, user.Phone) = (zip ?? "", phone ?? "");
    return Ok(new { userId = user.UserId, token = user.Token });
});
app.MapPost("/api/user/authorize/app", async (HttpRequest request) =>
{
    var body = await Body(request);
    var user = store.Users.FirstOrDefault(it => string.Equals(it.Email, Str(body, "email"), StringComparison.OrdinalIgnoreCase) && it.Password != "" && it.Password == Str(body, "password"));
    return user == null ? Fail("Wrong e-mail or password") : Ok(new { userId = user.UserId, token = user.Token });
});
app.MapPost("/api/user/authorize/oauth", async (HttpRequest request) =>
{
    var body = await Body(request);
    var (socialId, email, provider) = (Str(body, "socialId") ?? "", Str(body, "email") ?? "", Str(body, "provider") ?? "");
    if (socialId == "" || provider is not ("google" or "apple" or "facebook"))
        return Fail("Unknown account");
    if (!Store.SecretMatches(Str(body, "secret"), date => date + socialId + email))
        return Fail("Invalid secret");
    var user = store.Users.FirstOrDefault(it => it.SocialIds.GetValueOrDefault(provider) == socialId)
               ?? store.Users.FirstOrDefault(it => email != "" && string.Equals(it.Email, email, StringComparison.OrdinalIgnoreCase))
               ?? store.AddUser(email);
    user.SocialIds[provider] = socialId;
    if (user.FirstName == "") user.FirstName = Str(body, "given_name") ?? "";
    if (user.LastName == "") user.LastName = Str(body, "family_name") ?? "";
    return Ok(new { userId = user.UserId, token = user.Token });
});
app.MapPost("/api/user/token/validate", async (HttpRequest request) => Ok(new { valid = Authorized(await Body(request)) != null }));
app.MapPost("/api/user/data/validate", async (HttpRequest request) =>
{
    if (Authorized(await Body(request)) is not { } user)
        return Fail("Invalid token");
    return Ok(new { data = UserData(user), incomplete = user.Incomplete, valid = true, meta = new { paypalIdentityUrl = "/paypal/identity?userId=" + user.UserId } });
});
app.MapPost("/api/user/update", async (HttpRequest request) =>
{
    var body = await Body(request);
    if (Authorized(body) is not { } user)
        return Fail("Invalid token");
    if (Str(body, "email") is { Length: > 0 } email)
        user.Email = email;
    (user.FirstName, user.LastName, user.Country) = (Str(body, "firstName") ?? "", Str(body, "lastName") ?? "", Str(body, "country") ?? "USA");
    (user.Address1, user.Address2, user.City, user.State) = (Str(body, "address1") ?? "", Str(body, "address2") ?? "", Str(body, "city") ?? "", Str(body, "state") ?? "");
    (user.Zip, user.Phone) = (Str(body, "zip") ?? "", Str(body, "phone") ?? "");
    return user.Incomplete ? Fail("Name, address and phone are required") : Ok(new { data = UserData(user) });
});
app.MapPost("/api/user/delete", async (HttpRequest request) =>
{
    if (Authorized(await Body(request)) is not { } user)
        return Fail("Invalid token");
    store.Users.Remove(user);
    return Ok();
});

// Push devices and messages.
app.MapPost("/api/notification/device/add", async (HttpRequest request) =>
{
    var body = await Body(request);
    return Authorized(body) == null ? Fail("Invalid token") : string.IsNullOrEmpty(Str(body, "deviceId")) ? Fail("Missing device") : Ok();
});
app.MapPost("/api/notification/send", async (HttpRequest request) => Authorized(await Body(request)) == null ? Fail("Invalid token") : Ok());
app.MapPost("/api/v1/push/events", async (HttpRequest request) =>
{
    var body = await Body(request);
    store.PushEvents.Add($"{Str(body, "event")} {Str(body, "delivery_id")}");
    return Results.Ok();
});

// Selling.
app.MapPost("/api/sell/order/min-total", () => Ok(new { minOrderTotal = store.Data.MinOrderTotal }));
app.MapPost("/api/promo/check", async (HttpRequest request) =>
{
    var body = await Body(request);
    if (store.Data.Promos.FirstOrDefault(it => string.Equals(it.Code, Str(body, "code"), StringComparison.OrdinalIgnoreCase)) is not { } promo)
        return Fail("This promo code is not valid");
    return Ok(new { bonusId = promo.BonusId, bonusAmount = Math.Round(promo.Amount + Num(body, "orderTotal") * promo.Percent / 100, 2) });
});
app.MapPost("/api/sell/order/submit", async (HttpRequest request) =>
{
    var body = await Body(request);
    if (Authorized(body) is not { } user)
        return Fail("Invalid token");
    if (Str(body, "payType") == "paypal" && !user.PaypalEmailConfirmed)
        return Fail("Connect a PayPal account first");
    var order = new Order
    {
        OrderId = store.NextOrderId(), UserId = user.UserId, PayType = Str(body, "payType") ?? "check",
        OrderPlaced = DateTime.UtcNow.ToString("yyyy-MM-dd"), ShipBy = DateTime.UtcNow.AddDays(7).ToString("yyyy-MM-dd")
    };
    foreach (var product in body["products"] as JsonArray ?? new JsonArray())
    {
        var (isbn, level, count, condition) = (Str(product, "isbn13") ?? "", (int)Num(product, "level"), (int)Num(product, "qty"), Str(product, "condition") ?? "");
        if (store.FindBook(isbn) is not { } book || level >= book.Levels.Count || count < 1 || count > book.Levels[level].MaxQuantity || !book.Prices.ContainsKey(condition))
            return Fail($"Can't buy {isbn}");
        order.Items.Add(new OrderItem(book.Isbn13, book.Title, count, Math.Round(book.Price(condition, level) * count, 2), level, condition));
    }
    if (order.Items.Count == 0 || order.Price < store.Data.MinOrderTotal)
        return Fail($"Your minimum order amount must be {store.Data.MinOrderTotal.ToString("0.00", invariant)}");
    if (store.Data.Promos.FirstOrDefault(it => it.BonusId == Str(body, "bonusId")) is { } promo)
        order.Bonus = Math.Round(promo.Amount + order.Price * promo.Percent / 100, 2);
    store.Orders.Add(order);
    return Ok(new { orderId = order.OrderId, shipBy = order.ShipBy });
});
app.MapGet("/api/user/sell/orders", (string? userId, string? token, int? page, int? perPage, string? search, int? status) =>
{
    if (store.FindUser(userId, token) is not { } user)
        return Fail("Invalid token");
    var orders = store.Orders.Where(it => it.UserId == user.UserId)
        .Where(it => status is null or 0 || it.Status == status)
        .Where(it => string.IsNullOrEmpty(search) || it.OrderId.Contains(search) || it.Items.Any(x => x.Isbn13.Contains(search) || x.Title.Contains(search, StringComparison.OrdinalIgnoreCase)))
        .OrderByDescending(it => it.OrderId).ToList();
    var (current, size) = (Math.Max(1, page ?? 1), Math.Max(1, perPage ?? 6));
    return Ok(new
    {
        orders = orders.Skip((current - 1) * size).Take(size).Select(OrderData),
        pagination = new { current_page = current, per_page = size, total = orders.Count, total_pages = (orders.Count + size - 1) / size }
    });
});
app.MapPost("/api/user/sell/order/{id}/recalculate", async (string id, HttpRequest request) =>
{
    if (Authorized(await Body(request)) is not { } user)
        return Fail("Invalid token");
    if (store.Orders.FirstOrDefault(it => it.OrderId == id && it.UserId == user.UserId) is not { AllowToRecalculate: true } order)
        return Fail("This order can't be recalculated");
    order.Items = order.Items.Select(it => it with { Price = Math.Round((store.FindBook(it.Isbn13)?.Price(it.Condition, it.Level) ?? 0) * it.Count, 2) }).ToList();
    order.AllowToRecalculate = false;
    return Ok(OrderData(order));
});
app.MapGet("/api/address/autocomplete", (string? userId, string? token, string? input, string? country) =>
{
    if (store.FindUser(userId, token) == null)
        return Fail("Invalid token");
    return Ok(store.Data.Addresses
        .Where(it => (string.IsNullOrEmpty(country) || it.Country == country) && !string.IsNullOrWhiteSpace(input) && it.Description.Contains(input.Trim(), StringComparison.OrdinalIgnoreCase))
        .Select(it => new { description = it.Description, city = it.City, state = it.State, country = it.Country }));
});

// Pages the app opens in its web view.
app.MapGet("/api/user/authorize/web", (string? userId, string? token, string? redirect) =>
    store.FindUser(userId, token) == null || string.IsNullOrEmpty(redirect) ? Page("Please sign in again", "") : Results.Redirect(redirect));
app.MapGet("/api/page", (string? type) => Page(type switch
{
    "UserGuide" => "How it works", "PrivacyPolicy" => "Privacy policy", "ContactUs" => "Contact us", "TermsAndConditions" => "Terms and conditions", _ => "Page"
}, "<p>Scan your books, send them for free and get paid by PayPal or check.</p>"));
app.MapGet("/password/recovery", () => Page("Password recovery", "<p>Write to support with the e-mail of your account.</p>"));
app.MapGet("/user/orders/buyback", () => Page("My buyback orders", ""));
app.MapGet("/user/sell/order/{id}", (string id) => store.Orders.FirstOrDefault(it => it.OrderId == id) is { } order
    ? Page("Order " + order.OrderId, string.Join("", order.Items.Select(it => $"<p>{WebUtility.HtmlEncode(it.Title)} x{it.Count}</p>")) + Link("/user/orders/buyback", "All orders"))
    : Page("Order not found", ""));
app.MapGet("/connect/facebook", (string? _destination) =>
    Page("Continue with Facebook", Link("/connect/facebook/callback?_destination=" + Uri.EscapeDataString(_destination ?? "/"), "Continue as " + store.Data.Facebook.FirstName)));
app.MapGet("/connect/facebook/callback", (string? _destination) =>
{
    var account = store.Data.Facebook;
    var user = store.Users.FirstOrDefault(it => it.SocialIds.GetValueOrDefault("facebook") == account.SocialId)
               ?? store.Users.FirstOrDefault(it => string.Equals(it.Email, account.Email, StringComparison.OrdinalIgnoreCase))
               ?? store.AddUser(account.Email);
    user.SocialIds["facebook"] = account.SocialId;
    if (user.FirstName == "") (user.FirstName, user.LastName) = (account.FirstName, account.LastName);
    return Results.Redirect($"{_destination}?user={user.UserId}&token={user.Token}");
});
app.MapGet("/api/user/token/retrieve", () => Page("Signed in", ""));
app.MapGet("/paypal/identity", (string? userId) => store.Users.FirstOrDefault(it => it.UserId == userId) is { } user
    ? Page("Connect PayPal", Link($"/paypal/process/identity?userId={user.UserId}&email={Uri.EscapeDataString(user.Email)}", "Connect " + user.Email))
    : Page("Please sign in again", ""));
app.MapGet("/paypal/process/identity", (string? userId, string? email) =>
{
    if (store.Users.FirstOrDefault(it => it.UserId == userId) is not { } user || string.IsNullOrEmpty(email))
        return Page("PayPal account not connected", "");
    (user.PaypalEmail, user.PaypalEmailConfirmed) = (email, true);
    return Page("PayPal account connected", $"<p>{WebUtility.HtmlEncode(email)}</p>");
});

app.Run();
