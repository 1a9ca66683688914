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
        "tap" when Numbers(rest) is [var x, var y] => host.Tap(x, y),
        "drag" when Numbers(rest) is [var x1, var y1, var x2, var y2] => host.Drag(x1, y1, x2, y2),
        "tap" => host.TapText(rest),
        "type" => host.Type(rest),
        "clear" => host.Clear(),
        "fill" when rest.Split(" =", 2) is [var caption, var text] => host.Fill(caption, text.TrimStart()),
        "back" => Run(host.Back),
        "allow" => host.AnswerPermission(true),
        "deny" => host.AnswerPermission(false),
        "dialog" => host.PressDialog(rest),
        "link" => host.FollowLink(rest),
        "notification" when int.TryParse(rest, out var index) && index >= 0 => host.TapNotification(index),
        "wait" when double.TryParse(rest, out var seconds) => Run(() => host.LetTimePass(TimeSpan.FromSeconds(seconds))),
        "leave" => host.Leave(),
        "return" => host.Return(),
        "grant" => host.Grant(rest),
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

static float[] Numbers(string text)
    => text.Split(' ').Select(it => float.TryParse(it, out var number) ? number : float.NaN).ToArray() is var numbers && !numbers.Any(float.IsNaN) ? numbers : null;

static Dictionary<string, string> Pairs(IEnumerable<string> items)
    => items.Select(it => it.Split('=', 2)).Where(it => it.Length == 2).ToDictionary(it => it[0], it => Uri.UnescapeDataString(it[1]));
