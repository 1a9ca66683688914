using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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
    /// <summary>
    /// A null folder gives a new one, so stored state never leaks between tests. Settings hand
    /// extra values to the host, such as a camera picture, accounts, a push payload or the
    /// libfaketime variables.
    /// </summary>
    private HostSession Start(string dataFolder = null, Dictionary<string, string> settings = null)
        => new(server, dataFolder ?? HostSession.NewDataFolder(), settings);

    /// <summary>
    /// Past the tutorial to the scan page, with the camera allowed.
    /// </summary>
    private static void ToHome(HostSession app)
    {
        app.Do("tap Skip");
        // Both prompts that follow the tutorial are allowed.
        app.Do("allow");
        app.Do("allow");
        Assert.Contains("Scan barcode", app.Screen);
    }

    private static void AddByIsbn(HostSession app, string isbn)
    {
        app.Do("tap Enter Manually");
        // The field keeps the number typed before until it is cleared.
        app.Do("clear");
        app.Do("type " + isbn);
        // Leaving manual entry is what the tests rely on to see the book added.
        app.Do("back");
    }

    /// <summary>
    /// Two books over the minimum, then the cart's checkout.
    /// </summary>
    private static void ToSignIn(HostSession app)
    {
        ToHome(app);
        CheckOutTwoBooks(app);
    }

    private static void CheckOutTwoBooks(HostSession app)
    {
        AddByIsbn(app, "9780306406157");
        AddByIsbn(app, "9780131103627");
        app.Do("tap Cart");
        // Checkout without a signed-in user leads to the sign-in page, where the sign-in tests
        // start.
        Assert.Contains("page: LoginPage2", app.Do("tap Checkout"));
    }

    [Fact]
    public void FirstStartShowsTheTutorialAndTheNextStartGoesHome()
    {
        var data = HostSession.NewDataFolder();
        // The first session is disposed before the second starts on the same folder. Its stored
        // tutorial state is what sends the second start straight to the scan page.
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
    public void CameraAllowedWhenAskedAgainOnReturnHidesTheNoPermissionPanel()
    {
        using var app = Start();
        app.Do("tap Skip");
        app.Do("deny");
        app.Do("allow");
        app.Do("leave");
        Assert.Contains("No camera permissions", app.Do("return"));

        // The panel is still shown on return after the earlier denial. Allowing when asked again
        // at that point hides it.
        Assert.DoesNotContain("No camera permissions", app.Do("allow"));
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
        // The price is matched with its quotes, so it must be a whole text value on screen and not
        // part of a longer one.
        Assert.Contains("\"$3.10\"", cart);
    }

    [Fact]
    public void ScanningABarcodeAddsTheBook()
    {
        // The host's camera shows this barcode picture, so the scanner on the home page adds the
        // book without any typing.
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
        // A new address each run keeps registration from clashing with accounts left on the shared
        // server by other tests.
        var email = $"reg{Guid.NewGuid():N}@example.com";
        app.Do("fill EMAIL ADDRESS = " + email);
        app.Do("fill REPEAT YOUR EMAIL ADDRESS = " + email);
        app.Do("fill PASSWORD = secret1");
        app.Do("fill REPEAT PASSWORD = secret1");

        Assert.Contains("page: CheckoutStep1Page", app.Do("tap Register"));
    }

    private static string NewEmail() => $"user{Guid.NewGuid():N}@example.com";

    [Fact]
    public async Task SignInByEmailEndsInCheckoutStep1()
    {
        var email = NewEmail();
        // The account is made through the web API first, so the app only has to sign in.
        await global::Misalio.MisalioApi.Register(email, "secret1", null);
        using var app = Start();
        ToSignIn(app);

        app.Do("fill EMAIL ADDRESS = " + email);
        app.Do("fill PASSWORD = secret1");

        Assert.Contains("page: CheckoutStep1Page", app.Do("tap Sign In"));
    }

    [Fact]
    public void GoogleSignInEndsInCheckoutStep1WithTheAccountsName()
    {
        // A new id and e-mail each run; the NAME field on step 1 must show the account's first
        // name.
        using var app = Start(settings: new() { ["GOOGLE_ACCOUNT"] = $"g-{Guid.NewGuid():N},{NewEmail()},Gail,Green" });
        ToSignIn(app);

        var step1 = app.Do("tap icon_google");
        Assert.Contains("page: CheckoutStep1Page", step1);
        Assert.Contains("field \"NAME\" = \"Gail\"", step1);
    }

    [Fact]
    public void FacebookSignInEndsInCheckoutStep1WithTheAccountsName()
    {
        using var app = Start(settings: new() { ["FACEBOOK_ACCOUNT"] = $"fb-{Guid.NewGuid():N},{NewEmail()},Fay,Fox" });
        ToSignIn(app);

        var step1 = app.Do("tap icon_facebook");
        Assert.Contains("page: CheckoutStep1Page", step1);
        Assert.Contains("field \"NAME\" = \"Fay\"", step1);
    }

    /// <summary>
    /// From the sign-in page: a new account, then checkout steps 1 and 2; gives the account's e-mail.
    /// </summary>
    private static string RegisterToStep3(HostSession app)
    {
        app.Do("tap Register");
        var email = NewEmail();
        app.Do("fill EMAIL ADDRESS = " + email);
        app.Do("fill REPEAT YOUR EMAIL ADDRESS = " + email);
        app.Do("fill PASSWORD = secret1");
        app.Do("fill REPEAT PASSWORD = secret1");
        app.Do("tap Register");

        app.Do("fill NAME = Ann");
        app.Do("fill LAST NAME = Lee");
        app.Do("fill PHONE = 5550100");
        Assert.Contains("Step 2. Address", app.Do("tap Next"));
        app.Do("tap Street num");
        app.Do("type 100 Main");
        // Waits until the address suggestion appears before tapping it.
        app.Do("until Springfield, IL");
        app.Do("tap Springfield, IL");
        // The zip field is found by its placeholder text.
        app.Do("tap e.g. 10001");
        app.Do("type 62701");
        app.Do("back");
        Assert.Contains("page: CheckoutStep3Page", app.Do("tap Next"));
        return email;
    }

    [Fact]
    public async Task CheckoutStepsSubmitTheOrderThatMyOrdersLists()
    {
        using var app = Start();
        ToSignIn(app);
        var email = RegisterToStep3(app);

        app.Do("tap I agree with the");
        var thanks = app.Do("tap Sell books");
        Assert.Contains("Thank you!", thanks);
        Assert.Matches("Order #[0-9]+ confirmed", thanks);

        app.Do("back");
        app.Do("tap Account");
        var orders = app.Do("tap My buyback orders");
        Assert.Contains("Approved for shipping", orders);
        Assert.Contains("$15.50", orders);

        // Recalculated meanwhile from another device: the button here is refused and says so.
        var login = await global::Misalio.MisalioApi.Login(email, "secret1");
        var session = new global::Misalio.Session(login.userId, login.token, null);
        var order = (await global::Misalio.MisalioApi.GetOrdersAsync(session, 1, 10, null, global::Misalio.OrderStatus.AllStatuses)).orders[0];
        await global::Misalio.MisalioApi.RecalculateAsync(session, order.orderId);
        Assert.Contains("can't be recalculated", app.Do("tap Recalculate"));
    }

    [Fact]
    public void PushLaunchWithAPromoKeepsItsCode()
    {
        var data = HostSession.NewDataFolder();
        // The launch carries a promo push. The session only needs to reach some page before it is
        // disposed and its stored data is read.
        using (var app = Start(data, new() { ["PUSH_PAYLOAD"] = "push_notification_action=apply_promo&promo_code=BOOKS5&promo_title=Bonus&promo_body=Five%20dollars" }))
            Assert.Contains("page:", app.Screen);

        // The code is read from the stored preferences file in the data folder, after the session
        // has closed.
        Assert.Contains("\"Cfg.SharedBonusCode\":\"BOOKS5\"", File.ReadAllText(Path.Combine(data, "shared_prefs", "app_storage.json")));
    }

    [Fact]
    public void PushTappedWhileTheAppRunsKeepsItsPromoForCheckout()
    {
        using var app = Start();
        ToHome(app);
        // A push arrives while the app runs and its first notification is tapped. Its promo code
        // must still reach the BONUS CODE field on step 3 after a whole checkout.
        app.Do("push push_notification_action=apply_promo&promo_code=BOOKS5&CIO-Delivery-ID=d1&CIO-Delivery-Token=t1");
        app.Do("notification 0");
        CheckOutTwoBooks(app);
        RegisterToStep3(app);

        Assert.Contains("field \"BONUS CODE\" = \"BOOKS5\"", app.Screen);
    }

    /// <summary>
    /// The host runs under libfaketime, so letting time pass moves the app's own clock too.
    /// </summary>
    private static Dictionary<string, string> FakeTime()
    {
        // The clock file starts at a zero offset. Waits in the session change this offset, so the
        // app's clock moves without real time passing.
        var clock = Path.GetTempFileName();
        File.WriteAllText(clock, "+0s\n");
        // Searched in the multiarch folders under /usr/lib; First throws when libfaketime is not
        // installed.
        var library = Directory.GetDirectories("/usr/lib", "*-linux-gnu")
            .Select(it => Path.Combine(it, "faketime", "libfaketimeMT.so.1")).First(File.Exists);
        // FAKETIME_NO_CACHE makes every clock read reread the file, so a changed offset takes
        // effect at once. The monotonic clock is left real.
        return new()
        {
            ["LD_PRELOAD"] = library,
            ["FAKETIME_TIMESTAMP_FILE"] = clock,
            ["FAKETIME_NO_CACHE"] = "1",
            ["FAKETIME_DONT_FAKE_MONOTONIC"] = "1"
        };
    }

    [Fact]
    public void AbandonedCartReminderIsShownADayLater()
    {
        using var app = Start(settings: FakeTime());
        ToHome(app);
        AddByIsbn(app, "9780306406157");

        // After one hour (3600 s) no reminder is due yet. Adding 118800 s brings the total to
        // 122400 s, which is 34 hours and past a day, so the reminder must be the first
        // notification.
        Assert.DoesNotContain("notification", app.Do("wait 3600"));
        var later = app.Do("wait 118800");
        Assert.Contains("notification 0: \"Turn books into cash!\"", later);
    }
}
