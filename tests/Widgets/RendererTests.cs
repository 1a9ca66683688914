/*
 * Hosts widget trees through a WidgetsHostControl handler bound to the fixture's activity, as the
 * app does. It checks drawing, touch, text input, browser navigation and release of activities.
 * Host builds the MAUI context and lays out the platform view, and Draw renders that view into a
 * bitmap for pixel checks. The "android" collection shares one AndroidFixture.
 */
using System;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using CalroVio.Tests.Android;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;
using Widgets.Browser;
using Widgets.Core;
using Widgets.Ext;
using Widgets.Maui.Controls;
using Xunit;

namespace CalroVio.Tests.Widgets;

/// <summary>
/// Widget trees hosted as the app hosts them: a WidgetsHostControl's handler on the stand-in
/// activity.
/// </summary>
[Collection("android")]
public class RendererTests(AndroidFixture device)
{
    private ViewGroup Host(AWidget content, int width = 300, int height = 200)
    {
        // A new app per call, with the fixture's activity registered so the handler can resolve it
        // from services.
        var builder = MauiApp.CreateBuilder();
        builder.ConfigureWidgetsHostHandlers();
        builder.Services.AddSingleton<global::Android.App.Activity>(device.Activity);
        var context = new MauiContext(builder.Build().Services);
        var view = (ViewGroup)new WidgetsHostControl { Content = content }.ToHandler(context).PlatformView!;
        view.Layout(0, 0, width, height);
        return view;
    }

    private static Bitmap Draw(View view)
    {
        // The bitmap takes the laid-out view's size, and the PNG copy in the temp folder is
        // overwritten on each call.
        var bitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888!);
        view.Draw(new Canvas(bitmap));
        using var png = File.Create(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "calrovio-renderer-test.png"));
        bitmap.Compress(Bitmap.CompressFormat.Png, 100, png);
        return bitmap;
    }

    [Fact]
    public void RoundedCornersTakeAtMostHalfOfTheShorterSide()
    {
        // 15 exceeds half of the shorter side of 40 × 20, so every arc is capped at 10.
        var shape = (ShapeUnit)new BorderWidget { Radius = 15 }.OnVisual(40, 20).Single();

        Assert.All(shape.Segments.OfType<Arc>(), it => Assert.Equal(10, it.Radius));
    }

    /// <summary>
    /// NoInlining keeps the activity local inside this frame, so after the call only the weak
    /// reference points to it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static WeakReference ActivityWithAFactory()
    {
        var activity = new global::Android.App.Activity();
        ViewFactoryServiceContainer.GetFactory(activity);
        return new WeakReference(activity);
    }

    [Fact]
    public void AnActivityGoneIsNotKeptByItsViewFactory()
    {
        var activity = ActivityWithAFactory();
        // Collect, wait for finalizers, then collect again so objects freed by finalizers are
        // reclaimed too. A live activity would mean the factory container still holds it.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();

        Assert.False(activity.IsAlive);
    }

    [Fact]
    public void TreeIsDrawnAtItsPlacesAndATouchClicksTheButton()
    {
        var clicks = 0;
        // Colours put alpha last: 0xFF0000FF is opaque red, 0x0000FFFF blue and 0x00FF00FF green,
        // as the pixel checks show.
        var border = new BorderWidget { FillColor = 0xFF0000FF, Constraints = { Left = 10, Top = 10, Size = (100, 50) } };
        var text = new TextWidget { Text = "Sell", TextSize = 30, TextColor = 0x0000FFFF, Constraints = { Left = 150, Top = 10, Size = (120, 50) } };
        var button = new ButtonWidget { Text = "Go", BorderFillColor = 0x00FF00FF, ClickAction = () => clicks++, Constraints = { Left = 10, Top = 100, Size = (200, 60) } };
        var view = Host(new OverflowWidget { Widgets = (border, text, button) });

        var bitmap = Draw(view);
        // (60, 35) is inside the border, (15, 105) is inside the button and (5, 5) is outside
        // both.
        Assert.Equal(new Color(255, 0, 0).ToArgb(), bitmap.GetPixel(60, 35));
        Assert.Equal(new Color(0, 255, 0).ToArgb(), bitmap.GetPixel(15, 105));
        Assert.NotEqual(new Color(255, 0, 0).ToArgb(), bitmap.GetPixel(5, 5));
        var blue = 0;
        for (var x = 150; x < 270; x++)
        for (var y = 10; y < 60; y++)
            if ((bitmap.GetPixel(x, y) & 0xFFFFFF) == 0x0000FF)
                blue++;
        Assert.True(blue > 20, "the text is drawn in its colour");

        // (100, 130) falls inside the button at 10–210 × 100–160.
        view.OnTouchEvent(new MotionEvent(MotionEventActions.Down, 100, 130));
        view.OnTouchEvent(new MotionEvent(MotionEventActions.Up, 101, 131));
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void TypingChangesTheInputWidgetAndTheOtherWayRound()
    {
        var input = new TextInputWidget { Constraints = { Left = 0, Top = 0, Size = (200, 40) } };
        var view = Host(new OverflowWidget { Widgets = input });
        var edit = (global::Android.Widget.EditText)view.GetChildAt(0)!;

        edit.Text = "978030";
        Assert.Equal("978030", input.Text);

        input.Text = "0306406152";
        Assert.Equal("0306406152", edit.Text);

        input.Focused = true;
        Assert.True(edit.IsFocused);
        Assert.True(global::Android.Views.InputMethods.InputMethodManager.KeyboardShown);
    }

    [Fact]
    public void BrowserRefusesANavigationThatCanNavigateToRefuses()
    {
        var browser = new BrowserWidget
        {
            Html = "<a href=\"https://localhost:1/api/user/token/retrieve?user=1&token=t\">go</a>",
            Constraints = { Left = 0, Top = 0, Size = (300, 200) }
        };
        browser.CanNavigateToValue.Value = url => !url.Contains("token/retrieve");
        var view = Host(new OverflowWidget { Widgets = browser });
        var web = (global::Android.Webkit.WebView)view.GetChildAt(0)!;
        // Waits for the page to finish loading before following the link.
        AndroidFixture.RunUntil(() => browser.Progress == 100);

        web.FollowLink(web.Links[0]);
        // Pumps the main looper for 300 ms so queued navigation callbacks run before the checks.
        var end = DateTime.Now.AddMilliseconds(300);
        while (DateTime.Now < end)
            Looper.MainLooper.RunPending();

        // The page still shows its link, and the current address never became the refused one; a
        // null address counts as empty.
        Assert.Equal("https://localhost:1/api/user/token/retrieve?user=1&token=t", web.Links[0]);
        Assert.DoesNotContain("token/retrieve", browser.CurrentUrlValue.Value ?? "");
    }
}
