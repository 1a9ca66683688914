// Part of the stand-in for the Android host: it does what Android does for the app. It creates
// the application and the main activity, passes the launch intent, lays the activity's view out
// at a phone's size, plays a user's actions and tells what the screen shows.
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Misalio;
using Services;
using Widgets.Core;
using Widgets.Maui.Controls;
using Activity = Android.App.Activity;
using Application = Android.App.Application;
using View = Android.Views.View;

namespace AndroidHost;

public class Host
{
    public const int ScreenWidth = 390;
    public const int ScreenHeight = 844;

    private MainActivity _activity;

    /// <summary>
    /// Starts the app: the launch carries a push payload when one is given, as a tap on a push
    /// notification's launch does.
    /// </summary>
    public void Start(IDictionary<string, string> pushPayload)
    {
        LooperDispatcher.MainThreadId = Environment.CurrentManagedThreadId;
        SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext());
        DispatcherProvider.SetCurrent(new LooperDispatcherProvider());

        typeof(DeviceInfo).GetMethod("SetCurrent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.Invoke(null, new object[] { new AndroidDeviceInfo() });
        new MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer).OnCreate();
        var launch = new Intent(Intent.ActionMain);
        if (pushPayload != null)
            launch.PutExtra("reaction_json", NotificationDataMapper.Encode(new NotificationReaction(NotificationSourceEnum.CustomerIO, ReactionEnum.Opened, "", "", DateTimeOffset.Now, new(pushPayload))));
        _activity = new MainActivity { Intent = launch };
        _activity.OnCreate(null);
        _activity.OnStart();
        _activity.OnResume();
        Settle();
    }

    /// <summary>
    /// Runs the main thread until it has had nothing to do for a while, or what keeps it busy
    /// (a poll) has not changed the screen for two seconds, laying the screen out as it goes, as
    /// Android does between frames.
    /// </summary>
    public void Settle(int idleMilliseconds = 400)
    {
        // Measured on the monotonic clock, which letting time pass leaves alone.
        var total = System.Diagnostics.Stopwatch.StartNew();
        var idle = System.Diagnostics.Stopwatch.StartNew();
        var unchanged = System.Diagnostics.Stopwatch.StartNew();
        var shown = Screen(keepOpened: true);
        while (idle.ElapsedMilliseconds < idleMilliseconds && unchanged.Elapsed < TimeSpan.FromSeconds(2) && total.Elapsed < TimeSpan.FromSeconds(15))
        {
            var ran = Looper.MainLooper.RunPending();
            LayOut();
            RouteStartedActivities();
            if (ran == 0)
            {
                Thread.Sleep(20);
                continue;
            }
            idle.Restart();
            var now = Screen(keepOpened: true);
            if (now != shown)
                unchanged.Restart();
            shown = now;
        }
    }

    /// <summary>
    /// Waits, up to half a minute, until the screen shows the text.
    /// </summary>
    public bool Until(string text)
    {
        var waited = System.Diagnostics.Stopwatch.StartNew();
        while (!Screen(keepOpened: true).Contains(text, StringComparison.OrdinalIgnoreCase))
        {
            if (waited.Elapsed > TimeSpan.FromSeconds(30))
                return false;
            Settle(100);
        }
        return true;
    }

    private void LayOut()
    {
        var height = Android.Views.InputMethods.InputMethodManager.KeyboardShown ? ScreenHeight * 6 / 10 : ScreenHeight;
        _activity.ContentView?.Layout(0, 0, ScreenWidth, height);
    }

    public readonly List<string> Opened = new();

    /// <summary>
    /// Intents for the app's own activity reach it as a new intent, bringing it back when the
    /// user has left it; others (browser, settings) are noted as opened outside the app, which
    /// the user leaves for them.
    /// </summary>
    private void RouteStartedActivities()
    {
        foreach (var intent in Activity.Started.ToList())
        {
            Activity.Started.Remove(intent);
            if (intent.Action == Intent.ActionMain)
            {
                _activity.OnNewIntent(intent);
                Return();
            }
            else
            {
                Opened.Add($"{intent.Action} {intent.Data}");
                Leave();
            }
        }
    }

    private bool _left;

    /// <summary>
    /// The user leaves the app, as with the home button: the activity pauses and stops.
    /// </summary>
    public bool Leave()
    {
        if (_left)
            return false;
        _left = true;
        _activity.OnPause();
        _activity.OnStop();
        return true;
    }

    /// <summary>
    /// The user comes back to the app: the activity starts and resumes.
    /// </summary>
    public bool Return()
    {
        if (!_left)
            return false;
        _left = false;
        _activity.OnStart();
        _activity.OnResume();
        return true;
    }

    /// <summary>
    /// The user turns the permission on in the app's settings page.
    /// </summary>
    public bool Grant(string permission)
    {
        Android.Content.Permissions.Answer(permission.Contains('.') ? permission : "android.permission." + permission.ToUpperInvariant(), true);
        return true;
    }

    /// <summary>
    /// A dialog is modal, and an app the user has left takes nothing: taps and typing reach
    /// nothing beneath.
    /// </summary>
    private bool Covered => _left || Dialog.Showing.Count > 0;

    private Page CurrentPage => (Microsoft.Maui.Controls.Application.Current as App)?.CurrentPage;

    private RootWidget Root => CurrentPage is ContentPage { Content: WidgetsHostControl { Handler: { } handler } }
        ? (RootWidget)typeof(WidgetsHostControlHandler).GetField("_rootWidget", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(handler)
        : null;

    private View RootView => (_activity.ContentView as ViewGroup)?.GetChildAt(0);

    public bool Tap(float x, float y) => Drag(x, y, x, y, 0);

    /// <summary>
    /// A finger down, moving in steps to the end, then up: the touch path a tap takes.
    /// </summary>
    public bool Drag(float x1, float y1, float x2, float y2, int steps = 10)
    {
        if (Covered)
            return false;
        RootView?.OnTouchEvent(new MotionEvent(MotionEventActions.Down, x1, y1));
        Settle(50);
        for (var step = 1; step <= steps; step++)
        {
            RootView?.OnTouchEvent(new MotionEvent(MotionEventActions.Move, x1 + (x2 - x1) * step / steps, y1 + (y2 - y1) * step / steps));
            Settle(20);
        }
        RootView?.OnTouchEvent(new MotionEvent(MotionEventActions.Up, x2, y2));
        return true;
    }

    /// <summary>
    /// Taps what shows the text: a widget at its middle, or a XAML button, or a XAML label or
    /// image with a tap gesture.
    /// </summary>
    public bool TapText(string text)
    {
        if (Covered)
            return false;
        if (Root != null)
        {
            // A widget that shows just the text comes before one that shows it among more.
            var onScreen = Shown(Root).ToList();
            var widget = onScreen.LastOrDefault(it => string.Equals(WidgetText(it), text, StringComparison.OrdinalIgnoreCase))
                         ?? onScreen.LastOrDefault(it => WidgetText(it)?.Contains(text, StringComparison.OrdinalIgnoreCase) == true);
            if (widget == null)
                return false;
            var (x, y) = widget.AbsolutePosition;
            Tap(x + widget.Width / 2, y + widget.Height / 2);
            return true;
        }
        foreach (var element in Elements(CurrentPage))
        {
            if (element is Button button && button.Text?.Contains(text, StringComparison.OrdinalIgnoreCase) == true)
            {
                button.SendClicked();
                return true;
            }
            if (element is Microsoft.Maui.Controls.View view && ElementText(view)?.Contains(text, StringComparison.OrdinalIgnoreCase) == true
                && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                tap.Command?.Execute(tap.CommandParameter);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Types into the field that has the keyboard.
    /// </summary>
    public bool Type(string text)
    {
        if (!Covered && View.FocusedView is EditText edit)
        {
            edit.Text = (edit.Text ?? "") + text;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Empties the field that has the keyboard, as selecting all and deleting does.
    /// </summary>
    public bool Clear()
    {
        if (Covered || View.FocusedView is not EditText edit)
            return false;
        edit.Text = "";
        return true;
    }

    /// <summary>
    /// Fills a XAML page's field, found by its caption or placeholder.
    /// </summary>
    public bool Fill(string caption, string text)
    {
        var box = Elements(CurrentPage).OfType<Misalio.Views.TextBox>().FirstOrDefault(it => string.Equals(it.Label, caption, StringComparison.OrdinalIgnoreCase) || string.Equals(it.Placeholder, caption, StringComparison.OrdinalIgnoreCase));
        if (box == null || Covered)
            return false;
        box.Entry.Text = text;
        return true;
    }

    /// <summary>
    /// As on a phone: back closes the dialog, else the keyboard, else goes to the app.
    /// </summary>
    public void Back()
    {
        if (Dialog.Showing.LastOrDefault() is { } dialog)
            dialog.Cancel();
        else if (Android.Views.InputMethods.InputMethodManager.KeyboardShown)
        {
            ((Android.Views.InputMethods.InputMethodManager)_activity.GetSystemService(Context.InputMethodService)!).HideSoftInputFromWindow(null, Android.Views.InputMethods.HideSoftInputFlags.None);
            View.FocusedView?.ClearFocus();
        }
        else
            _activity.OnBackPressed();
    }

    public bool AnswerPermission(bool grant)
    {
        if (Activity.PermissionRequests.Count == 0)
            return false;
        var (activity, names, code) = Activity.PermissionRequests[^1];
        Activity.PermissionRequests.Clear();
        foreach (var name in names)
            Android.Content.Permissions.Answer(name, grant);
        activity.OnRequestPermissionsResult(code, names, names.Select(_ => grant ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied).ToArray());
        return true;
    }

    public bool PressDialog(string text) => !_left && Dialog.Showing.LastOrDefault() is { } dialog && dialog.Press(text);

    private Android.Webkit.WebView WebView => _activity.ContentView?.Descendants().OfType<Android.Webkit.WebView>().FirstOrDefault();

    /// <summary>
    /// Taps the web page's link whose address holds the text.
    /// </summary>
    public bool FollowLink(string text)
    {
        var link = WebView?.Links.FirstOrDefault(it => it.Contains(text, StringComparison.OrdinalIgnoreCase));
        if (link == null || Covered)
            return false;
        WebView.FollowLink(link);
        return true;
    }

    public bool TapNotification(int index)
    {
        var shown = NotificationManager.Current.Shown;
        if (index >= shown.Count)
            return false;
        NotificationManager.Current.Tap(shown[index].Notification);
        return true;
    }

    private TimeSpan _passed;

    /// <summary>
    /// Lets time pass on the device, and alarms that come due go off. Run under libfaketime with
    /// FAKETIME_TIMESTAMP_FILE, the whole process's clock moves on; else the device's clock does.
    /// </summary>
    public void LetTimePass(TimeSpan time)
    {
        _passed += time;
        if (Environment.GetEnvironmentVariable("FAKETIME_TIMESTAMP_FILE") is { } file)
            File.WriteAllText(file, $"+{(long)_passed.TotalSeconds}s\n");
        else
            SystemClock.LetPass(time);
        AlarmManager.FireDue();
    }

    public void ShowToCamera(string picture) => Android.Hardware.Camera2.Camera.Show(picture);

    public void Push(string title, string body, IDictionary<string, string> data)
        => Firebase.Messaging.FirebaseMessaging.Deliver(new Firebase.Messaging.RemoteMessage(Guid.NewGuid().ToString("N"), title, body, data), typeof(PushMessagingService).Assembly);

    public void SavePng(string path)
    {
        var view = _activity.ContentView!;
        var bitmap = Bitmap.CreateBitmap(Math.Max(1, view.Width), Math.Max(1, view.Height), Bitmap.Config.Argb8888!);
        view.Draw(new Canvas(bitmap));
        using var file = File.Create(path);
        bitmap.Compress(Bitmap.CompressFormat.Png, 100, file);
    }

    /// <summary>
    /// What the screen shows, a line a thing.
    /// </summary>
    public string Screen(bool keepOpened = false)
    {
        var text = new StringBuilder();
        text.AppendLine($"page: {CurrentPage?.GetType().Name}");
        if (Root != null)
        {
            foreach (var widget in Shown(Root))
            {
                var (x, y) = widget.AbsolutePosition;
                var line = widget switch
                {
                    Widgets.Ext.ButtonWidget button when !string.IsNullOrEmpty(button.Text) => $"button \"{button.Text}\"",
                    Widgets.Core.TextWidget label when !string.IsNullOrEmpty(label.Text) && widget.Parent is not Widgets.Ext.ButtonWidget => $"text \"{label.Text.Replace("\n", " ")}\"",
                    TextInputWidget input => $"input \"{input.Hint}\" = \"{input.Text}\"{(input.Focused ? " focused" : "")}",
                    Widgets.Browser.BrowserWidget browser => $"web {browser.CurrentUrlValue.Value} \"{PageText(WebView?.Html)}\" links: {string.Join(" ", WebView?.Links ?? Array.Empty<string>())}",
                    Widgets.Camera.CameraScannerWidget => "camera",
                    _ => null
                };
                if (line != null)
                    text.AppendLine($"  {line} at {(int)x},{(int)y}");
            }
        }
        else
        {
            foreach (var element in Elements(CurrentPage))
            {
                var line = element switch
                {
                    Misalio.Views.TextBox box when box.IsVisible => $"field \"{box.Label}\" = \"{box.Text}\"",
                    Button button when button.IsVisible => $"button \"{button.Text}\"",
                    Label label when label.IsVisible && !string.IsNullOrEmpty(label.Text) => $"{(label.GestureRecognizers.Count > 0 ? "link" : "text")} \"{label.Text.Replace("\n", " ")}\"",
                    Misalio.Views.Loading loading when loading.IsVisible => "loading",
                    RadioButton radio => $"radio \"{radio.Content}\"{(radio.IsChecked ? " checked" : "")}",
                    CheckBox box => $"checkbox{(box.IsChecked ? " checked" : "")}",
                    _ => null
                };
                if (line != null)
                    text.AppendLine($"  {line}");
            }
        }
        foreach (var dialog in Dialog.Showing)
            text.AppendLine($"dialog: \"{dialog.Title}\" \"{dialog.Message}\" [{dialog.PositiveButton}] [{dialog.NegativeButton}]");
        foreach (var (_, names, _) in Activity.PermissionRequests)
            text.AppendLine($"permission asked: {string.Join(", ", names)}");
        foreach (var (index, shown) in NotificationManager.Current.Shown.Select((it, i) => (i, it)))
            text.AppendLine($"notification {index}: \"{shown.Notification.Title}\" \"{shown.Notification.Text}\"");
        foreach (var opened in Opened)
            text.AppendLine($"opened outside: {opened}");
        if (!keepOpened)
            Opened.Clear();
        if (Android.Views.InputMethods.InputMethodManager.KeyboardShown)
            text.AppendLine("keyboard shown");
        if (_left)
            text.AppendLine("the app is in the background");
        return text.ToString();
    }

    /// <summary>
    /// The words a web page shows, without its markup.
    /// </summary>
    private static string PageText(string html)
        => html == null ? "" : System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>", " "), "\\s+", " ").Trim();

    /// <summary>
    /// The widgets the screen shows: visible ones, at least in part inside the screen and the
    /// lists (scroll, pager) they sit in.
    /// </summary>
    private static IEnumerable<AWidget> Shown(AWidget widget) => Shown(widget, (0, 0, ScreenWidth, ScreenHeight));

    private static IEnumerable<AWidget> Shown(AWidget widget, (float Left, float Top, float Right, float Bottom) clip)
    {
        if (!widget.Visible)
            return Enumerable.Empty<AWidget>();
        var (x, y) = widget.AbsolutePosition;
        var inside = x < clip.Right && y < clip.Bottom && x + widget.Width > clip.Left && y + widget.Height > clip.Top;
        if (widget is ScrollWidget or PagerWidget)
            clip = (Math.Max(clip.Left, x), Math.Max(clip.Top, y), Math.Min(clip.Right, x + widget.Width), Math.Min(clip.Bottom, y + widget.Height));
        return (inside ? new[] { widget } : Enumerable.Empty<AWidget>()).Concat(widget.InnerWidgets.SelectMany(it => Shown(it, clip)));
    }

    private static string WidgetText(AWidget widget) => widget switch
    {
        Widgets.Ext.ButtonWidget button => button.Text,
        Widgets.Core.TextWidget label => label.Text,
        TextInputWidget input => input.Hint,
        _ => null
    };

    private static string ElementText(Microsoft.Maui.Controls.View view) => view switch
    {
        Label label => label.Text,
        RadioButton radio => radio.Content as string,
        Microsoft.Maui.Controls.Image image => Utils.ImageUtils.GetResource(image),
        _ => null
    };

    private static IEnumerable<Element> Elements(Element element)
    {
        if (element == null || element is VisualElement { IsVisible: false })
            yield break;
        yield return element;
        var children = element is Misalio.Views.TextBox ? Enumerable.Empty<Element>() : ((IElementController)element).LogicalChildren;
        foreach (var child in children)
        foreach (var descendant in Elements(child))
            yield return descendant;
    }
}

/// <summary>
/// What MAUI reads of the device, as on an Android phone.
/// </summary>
internal class AndroidDeviceInfo : IDeviceInfo
{
    public string Model => "Host";
    public string Manufacturer => "Stand-in";
    public string Name => "Host";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}
