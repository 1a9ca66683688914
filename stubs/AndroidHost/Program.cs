// Stand-in for the Android host (see Host.cs): reads a user's actions from standard input, one a
// line, plays each and writes what the screen shows, ending with a line "---" ("until TEXT" waits
// for the screen to show the text, as a user waits for a page). Settings:
// MISALIO_API_HOST (the web service, host:port), ANDROID_DATA_DIR (the device's data folder),
// CAMERA_PICTURE (what the camera sees), GOOGLE_ACCOUNT / FACEBOOK_ACCOUNT (sign-in), and
// PUSH_PAYLOAD (key=value&... : the launch is a tap on a push notification with that data).
using AndroidHost;
using Misalio;

// The app's own log lines go to standard error, so standard output has the screens alone.
var screen = Console.Out;
Console.SetOut(Console.Error);

var apiHost = Environment.GetEnvironmentVariable("MISALIO_API_HOST") ?? "localhost:5443";
MisalioApi.Host = apiHost;
TrackCustomerIoPushNotificationController.TrackUrl = $"https://{apiHost}/api/v1/push/events";

var host = new Host();
host.Start(Environment.GetEnvironmentVariable("PUSH_PAYLOAD") is { } payload ? Pairs(payload.Split('&')) : null);
screen.WriteLine(host.Screen() + "---");

while (Console.ReadLine() is { } line)
{
    var words = line.Trim().Split(' ', 2);
    var rest = words.Length > 1 ? words[1] : "";
    var done = words[0] switch
    {
        "" or "screen" => true,
        "until" => host.Until(rest),
        "tap" when rest.Split(' ') is [var x, var y] && float.TryParse(x, out var fx) && float.TryParse(y, out var fy) => Run(() => host.Tap(fx, fy)),
        "tap" => host.TapText(rest),
        "type" => host.Type(rest),
        "clear" => host.Clear(),
        "fill" when rest.Split(" = ", 2) is [var caption, var text] => host.Fill(caption, text),
        "back" => Run(host.Back),
        "allow" => host.AnswerPermission(true),
        "deny" => host.AnswerPermission(false),
        "dialog" => host.PressDialog(rest is "yes" or "ok" or "positive"),
        "link" => host.FollowLink(rest),
        "notification" => host.TapNotification(int.Parse(rest)),
        "wait" => Run(() => host.LetTimePass(TimeSpan.FromSeconds(double.Parse(rest)))),
        "camera" => Run(() => host.ShowToCamera(rest)),
        "push" => Run(() => host.Push("Message", "", Pairs(rest.Split('&')))),
        "png" => Run(() => host.SavePng(rest)),
        _ => false
    };
    host.Settle();
    screen.WriteLine((done ? "" : $"could not: {line}\n") + host.Screen() + "---");
}

static bool Run(Action action)
{
    action();
    return true;
}

static Dictionary<string, string> Pairs(IEnumerable<string> items)
    => items.Select(it => it.Split('=', 2)).Where(it => it.Length == 2).ToDictionary(it => it[0], it => Uri.UnescapeDataString(it[1]));
