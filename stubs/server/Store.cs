// Part of the stand-in for the book-buyback web service: its books, promo codes and addresses
// (data/store.json), and the users and orders it keeps for the run.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace MisalioServer;

public record Level(int MaxQuantity, double Multiplier);

public record Book(string Isbn13, string Isbn10, string Title, string Binding, Dictionary<string, double> Prices, List<Level> Levels)
{
    public double Price(string condition, int level) => level < Levels.Count ? Prices.GetValueOrDefault(condition) * Levels[level].Multiplier : 0;
}

public record Promo(string Code, string BonusId, double Amount, double Percent);

public record Address(string Description, string City, string State, string Country);

public record SocialAccount(string SocialId, string Email, string FirstName, string LastName);

public record StoreData(double MinOrderTotal, List<Book> Books, List<Promo> Promos, List<Address> Addresses, SocialAccount Facebook);

public class User
{
    public string UserId = "", Token = "", Email = "", Password = "";
    public string FirstName = "", LastName = "", Country = "USA", Address1 = "", Address2 = "", City = "", State = "", Zip = "", Phone = "";
    public string PaypalEmail = "";
    public bool PaypalEmailConfirmed;
    public readonly Dictionary<string, string> SocialIds = new();

    /// <summary>
    /// A seller is complete once the check can be mailed: name, address and phone.
    /// </summary>
    public bool Incomplete => new[] { FirstName, LastName, Address1, City, State, Zip, Phone }.Any(string.IsNullOrWhiteSpace);
}

public record OrderItem(string Isbn13, string Title, int Count, double Price, int Level, string Condition);

public class Order
{
    public string OrderId = "", UserId = "", PayType = "", ShipBy = "", OrderPlaced = "";
    public int Status = 2;
    public double Bonus;
    public bool AllowToRecalculate = true;
    public List<OrderItem> Items = new();
    public double Price => Math.Round(Items.Sum(it => it.Price) + Bonus, 2);
}

public class Store
{
    public readonly StoreData Data;
    public readonly List<User> Users = new();
    public readonly List<Order> Orders = new();
    public readonly List<string> PushEvents = new();
    private int _nextUser = 1000, _nextOrder = 100000;

    public Store(string dataFile)
    {
        Data = JsonSerializer.Deserialize<StoreData>(File.ReadAllText(dataFile), new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
    }

    public Book? FindBook(string isbn) => Data.Books.FirstOrDefault(it => string.Equals(it.Isbn13, isbn, StringComparison.OrdinalIgnoreCase) || string.Equals(it.Isbn10, isbn, StringComparison.OrdinalIgnoreCase));

    public User? FindUser(string? userId, string? token) => Users.FirstOrDefault(it => it.UserId == userId && it.Token == token && token != "");

    public User AddUser(string email)
    {
        var user = new User { UserId = (++_nextUser).ToString(), Token = Guid.NewGuid().ToString("N"), Email = email };
        Users.Add(user);
        return user;
    }

    public string NextOrderId() => (++_nextOrder).ToString();

    /// <summary>
    /// Copies at each level, as many as are asked for and the levels take.
    /// </summary>
    public static IEnumerable<(int Level, int Count)> Split(Book book, int count)
    {
        for (var level = 0; level < book.Levels.Count && count > 0; level++)
        {
            var take = Math.Min(count, book.Levels[level].MaxQuantity);
            if (take <= 0)
                yield break;
            yield return (level, take);
            count -= take;
        }
    }

    public static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

    /// <summary>
    /// A secret made from the server's UTC date, today's or, around midnight, yesterday's.
    /// </summary>
    public static bool SecretMatches(string? secret, Func<string, string> fromDate)
    {
        var today = DateTime.UtcNow;
        return new[] { today, today.AddDays(-1) }.Any(day => Md5(fromDate(day.ToString("yyyy-MM-dd"))) == secret);
    }
}
