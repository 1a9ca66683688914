using System;
using System.Collections.Generic;
using CalroVio.Tests.Android;
using CalroVio.Tests.Helpers;
using Xunit;

namespace CalroVio.Tests.App;

/// <summary>
/// The app from its start, on the Android host stand-in, against the web service stand-in, a
/// user's session each.
/// </summary>
[Collection("server")]
public class AppTests(ServerFixture server)
{
    private HostSession Start(string dataFolder = null, Dictionary<string, string> settings = null)
        => new(server, dataFolder ?? HostSession.NewDataFolder(), settings);

    /// <summary>
    /// Past the tutorial to the scan page, with the camera allowed.
    /// </summary>
    private static void ToHome(HostSession app)
    {
        app.Do("tap Skip");
        app.Do("allow");
        app.Do("allow");
        Assert.Contains("Scan barcode", app.Screen);
    }

    private static void AddByIsbn(HostSession app, string isbn)
    {
        app.Do("tap Enter Manually");
        app.Do("type " + isbn);
        app.Do("back");
    }

    /// <summary>
    /// Two books over the minimum, then the cart's checkout.
    /// </summary>
    private static void ToSignIn(HostSession app)
    {
        ToHome(app);
        AddByIsbn(app, "9780306406157");
        AddByIsbn(app, "9780131103627");
        app.Do("tap Cart");
        Assert.Contains("page: LoginPage2", app.Do("tap Checkout"));
    }

    [Fact]
    public void FirstStartShowsTheTutorialAndTheNextStartGoesHome()
    {
        var data = HostSession.NewDataFolder();
        using (var first = Start(data))
        {
            Assert.Contains("button \"Skip\"", first.Screen);
            ToHome(first);
        }
        using var second = Start(data);
        Assert.DoesNotContain("Skip", second.Screen);
        Assert.Contains("Scan barcode", second.Screen);
    }

    [Fact]
    public void TypingAnIsbnAddsTheBookToTheCart()
    {
        using var app = Start();
        ToHome(app);
        AddByIsbn(app, "9780306406157");

        Assert.Contains("Added to cart", app.Screen);
        var cart = app.Do("tap Cart");
        Assert.Contains("Introduction to Data Structures", cart);
        Assert.Contains("\"$3.10\"", cart);
    }

    [Fact]
    public void ScanningABarcodeAddsTheBook()
    {
        using var app = Start(settings: new() { ["CAMERA_PICTURE"] = CameraTests.BarcodePicture("9780131103627") });
        ToHome(app);

        Assert.Contains("The C Programming Language", app.Screen);
        Assert.Contains("Added to cart", app.Screen);
    }

    [Fact]
    public void RegistrationFromTheCartEndsInCheckoutStep1()
    {
        using var app = Start();
        ToSignIn(app);

        app.Do("tap Register");
        var email = $"reg{Guid.NewGuid():N}@example.com";
        app.Do("fill EMAIL ADDRESS = " + email);
        app.Do("fill REPEAT YOUR EMAIL ADDRESS = " + email);
        app.Do("fill PASSWORD = secret1");
        app.Do("fill REPEAT PASSWORD = secret1");

        Assert.Contains("page: CheckoutStep1Page", app.Do("tap Register"));
    }
}
