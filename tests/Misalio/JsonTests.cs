/*
 * Tests the AKJson encoder and decoder against the app's request and response types.
 */
using System.Collections.Generic;
using AKJson;
using global::Misalio;
using Xunit;

namespace CalroVio.Tests.Misalio;

public class JsonTests
{
    [Fact]
    public void DecodeNamesKeysByModesKeepsInitialisersAndSkipsUnknownKeys()
    {
        // The nested text object sends one number as a string ("4"), and "extra" holds a list the
        // decoder has to skip.
        var json = """{"result":{"status":"success","isbn13":"9780306406157","text":{"average":1.5,"good":2.25,"new":"4"},"max_quantity":3,"price_next_level":0,"extra":[1,2]}}""";

        var result = Json.Decode<BookInfoResponse>(json).result;

        Assert.Equal(("success", "9780306406157", 3), (result.status, result.isbn13, result.max_quantity));
        Assert.Equal((1.5, 2.25, 4.0), (result.text.Average, result.text.Good, result.text.New));
        // quantity, condition and the edition multipliers are absent from the JSON, so these check
        // that the values set by the type's initialisers survive decoding.
        Assert.Equal((1, 1), (result.quantity, result.condition));
        Assert.Equal((0.3, 0.25), (result.edition_price_multiplier.international, result.edition_price_multiplier.teacher));
    }

    [Fact]
    public void DecodeToleratesAValueOfAnotherType()
    {
        // text receives an object and payload a dictionary. The decoder must keep text as its raw
        // JSON and turn payload into dictionaries and lists, with whole numbers as long.
        var json = """{"result":{"status":"success","text":{"average":1},"payload":{"a":[1,2.5,"x",null,true]}}}""";

        var result = Json.Decode<DefaultResponse>(json).result;

        Assert.Equal("success", result.status);
        Assert.Equal("""{"average":1}""", result.text);
        var payload = Assert.IsType<Dictionary<string, object>>(result.payload);
        Assert.Equal(new List<object> { 1L, 2.5, "x", null, true }, payload["a"]);

        // A string payload that doesn't fit the member's type is left null, while status still
        // decodes.
        var mismatch = Json.Decode<OrderListResponse>("""{"result":{"status":"error","payload":"none"}}""").result;
        Assert.Equal("error", mismatch.status);
        Assert.Null(mismatch.payload);
    }

    [Fact]
    public void EncodeWritesMembersListsAndInvariantNumbers()
    {
        var request = new SubmitRequest
        {
            userId = "u\"1",
            products = new() { new SubmitRequest.Product { isbn13 = "9780306406157", qty = 2, condition = "good" } }
        };

        // Every member is written, unset ones as null, and the quote inside userId is escaped.
        Assert.Equal(
            """{"userId":"u\"1","token":null,"payType":null,"paypalEmail":null,"bonusId":null,"products":[{"isbn13":"9780306406157","qty":2,"level":0,"condition":"good","edition":null}]}""",
            Json.Encode(request));
        // Numbers are written in invariant format, so 12.5 never becomes 12,5.
        Assert.Equal("""{"timestamp":1700000000,"price":12.5}""", Json.Encode(new Dictionary<string, object> { { "timestamp", 1700000000L }, { "price", 12.5 } }));
        Assert.Equal("null", Json.Encode(null));
    }
}
