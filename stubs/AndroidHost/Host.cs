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
    /// Runs the main thread until it has had nothing to do for a while, laying the screen out as
    /// it goes, as Android does between frames.
    /// </summary>
    public void Settle(int idleMilliseconds = 400)
    {
        // Measured on the monotonic clock, which letting time pass leaves alone.
        var total = System.Diagnostics.Stopwatch.StartNew();
        var idle = System.Diagnostics.Stopwatch.StartNew();
        while (idle.ElapsedMilliseconds < idleMilliseconds && total.Elapsed < TimeSpan.FromSeconds(15))
        {
            var ran = Looper.MainLooper.RunPending();
            LayOut();
            RouteStartedActivities();
            if (ran > 0)
                idle.Restart();
            else
                Thread.Sleep(20);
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
    /// Intents for the app's own activity reach it as a new intent; others (browser, settings)
    /// are noted as opened outside the app.
    /// </summary>
    private void RouteStartedActivities()
    {
        foreach (var intent in Activity.Started.ToList())
        {
            Activity.Started.Remove(intent);
            if (intent.Action == Intent.ActionMain)
                _activity.OnNewIntent(intent);
            else
                Opened.Add($"{intent.Action} {intent.Data}");
        }
    }

    private Page CurrentPage => (Microsoft.Maui.Controls.Application.Current as App)?.CurrentPage;

    private RootWidget Root => CurrentPage is ContentPage { Content: WidgetsHostControl { Handler: { } handler } }
        ? (RootWidget)typeof(WidgetsHostControlHandler).GetField("_rootWidget", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(handler)
        : null;

    private View RootView => (_activity.ContentView as ViewGroup)?.GetChildAt(0);

    public void Tap(float x, float y)
    {
        RootView?.OnTouchEvent(new MotionEvent(MotionEventActions.Down, x, y));
        Settle(50);
        RootView?.OnTouchEvent(new MotionEvent(MotionEventActions.Up, x, y));
    }

    /// <summary>
    /// Taps what shows the text: a widget at its middle, or a XAML button, or a XAML label or
    /// image with a tap gesture.
    /// </summary>
    public bool TapText(string text)
    {
        if (Root != null)
        {
            // A widget that shows just the text comes before one that shows it among more.
            var onScreen = Shown(Root).Where(OnScreen).ToList();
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
        if (View.FocusedView is EditText edit)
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
        if (View.FocusedView is not EditText edit)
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
        if (box == null)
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

    public bool PressDialog(bool positive)
    {
        if (Dialog.Showing.LastOrDefault() is not { } dialog)
            return false;
        dialog.Press(positive);
        return true;
    }

    private Android.Webkit.WebView WebView => _activity.ContentView?.Descendants().OfType<Android.Webkit.WebView>().FirstOrDefault();

    /// <summary>
    /// Taps the web page's link whose address holds the text.
    /// </summary>
    public bool FollowLink(string text)
    {
        var link = WebView?.Links.FirstOrDefault(it => it.Contains(text, StringComparison.OrdinalIgnoreCase));
        if (link == null)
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
                if (!OnScreen(widget))
                    continue;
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
        return text.ToString();
    }

    /// <summary>
    /// The words a web page shows, without its markup.
    /// </summary>
    private static string PageText(string html)
        => html == null ? "" : System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>", " "), "\\s+", " ").Trim();

    private static bool OnScreen(AWidget widget)
    {
        var (x, y) = widget.AbsolutePosition;
        return x < ScreenWidth && y < ScreenHeight && x + widget.Width > 0 && y + widget.Height > 0;
    }

    private static IEnumerable<AWidget> Shown(AWidget widget)
        => widget.Visible ? new[] { widget }.Concat(widget.InnerWidgets.SelectMany(Shown)) : Enumerable.Empty<AWidget>();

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
