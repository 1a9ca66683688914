// Stand-in for Android.Webkit: a WebView that fetches the pages it is given over HTTP (the web
// service stand-in on loopback), follows redirects asking its client first, reports loading
// through its clients, keeps the page's HTML, and can be moved to a link as a user's tap would.
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        /// <summary>
        /// Only stored: the view here runs no script in any page, unlike Android.
        /// </summary>
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
    }

    public interface IWebResourceRequest
    {
        Net.Uri? Url { get; }
        bool IsRedirect { get; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView? view, IWebResourceRequest? request) => false;
        public virtual void OnPageStarted(WebView? view, string? url, Graphics.Bitmap? favicon) { }
        public virtual void OnPageFinished(WebView? view, string? url) { }
        public virtual void OnReceivedHttpAuthRequest(WebView? view, HttpAuthHandler? handler, string? host, string? realm) => handler?.Cancel();
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView? view, int newProgress) { }
    }

    public class HttpAuthHandler : Java.Lang.Object
    {
        internal (string User, string Password)? Answer { get; private set; }
        public void Proceed(string? user, string? password) => Answer = (user ?? "", password ?? "");
        public void Cancel() => Answer = null;
    }

    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new();

        internal readonly CookieContainer Cookies = new();

        /// <summary>
        /// The callback is never called, unlike Android, which passes it whether any cookies were
        /// removed.
        /// </summary>
        public void RemoveAllCookies(IValueCallback? callback) => Cookies.GetAllCookies().ToList().ForEach(it => it.Expired = true);

        public void Flush() { }
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object? value);
    }

    public class WebView(Context context) : Views.View(context)
    {
        private static readonly HttpClient Http = new(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = CookieManager.Instance.Cookies });

        private WebViewClient _client = new();
        private WebChromeClient _chrome = new();
        private int _load;

        public WebSettings Settings { get; } = new();
        public string? Url { get; private set; }

        /// <summary>
        /// The HTML of the page shown.
        /// </summary>
        public string? Html { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _client = client;

        public void SetWebChromeClient(WebChromeClient client) => _chrome = client;

        public void LoadUrl(string url) => Load(url, asked: false);

        public void LoadDataWithBaseURL(string? baseUrl, string data, string? mimeType, string? encoding, string? historyUrl)
        {
            var load = ++_load;
            Post(() => Show(load, baseUrl ?? "about:blank", data));
        }

        public void StopLoading() => _load++;

        /// <summary>
        /// The links of the page shown, as absolute URLs.
        /// </summary>
        public IReadOnlyList<string> Links => Html == null ? Array.Empty<string>() : Regex.Matches(Html, "href=\"([^\"]*)\"")
            .Select(it => new System.Uri(new System.Uri(Url ?? "about:blank"), WebUtility.HtmlDecode(it.Groups[1].Value)).ToString()).ToList();

        /// <summary>
        /// What a tap on a link does: the client may keep the view from going there.
        /// </summary>
        public void FollowLink(string url) => Load(url, asked: true);

        private void Load(string url, bool asked)
        {
            var load = ++_load;
            Task.Run(async () =>
            {
                var isRedirect = false;
                for (var hop = 0; hop < 10; hop++)
                {
                    // The client is asked about taps and redirects, not about LoadUrl itself.
                    if ((asked || isRedirect) && await OnMain(() => _client.ShouldOverrideUrlLoading(this, new Request(url, isRedirect))))
                        return;
                    if (load != _load)
                        return;
                    Post(() =>
                    {
                        if (load != _load)
                            return;
                        Url = url;
                        _client.OnPageStarted(this, url, null);
                        _chrome.OnProgressChanged(this, 10);
                    });
                    string html;
                    try
                    {
                        using var response = await Http.GetAsync(url);
                        if ((int)response.StatusCode is >= 300 and < 400 && response.Headers.Location is { } location)
                        {
                            url = new System.Uri(new System.Uri(url), location).ToString();
                            (asked, isRedirect) = (false, true);
                            continue;
                        }
                        html = await response.Content.ReadAsStringAsync();
                    }
                    catch (HttpRequestException e)
                    {
                        // A failed fetch shows this page and ends with OnPageFinished, whereas
                        // Android calls the client's OnReceivedError.
                        html = $"<html><body>Web page not available: {WebUtility.HtmlEncode(e.Message)}</body></html>";
                    }
                    Post(() => Show(load, url, html));
                    return;
                }
            });
        }

        private void Show(int load, string url, string html)
        {
            if (load != _load)
                return;
            (Url, Html) = (url, html);
            _chrome.OnProgressChanged(this, 100);
            _client.OnPageFinished(this, url);
        }

        private static void Post(Action action) => new Handler(Looper.MainLooper).Post(action);

        private static Task<bool> OnMain(Func<bool> func)
        {
            var completion = new TaskCompletionSource<bool>();
            Post(() => completion.SetResult(func()));
            return completion.Task;
        }

        private class Request(string url, bool isRedirect) : Java.Lang.Object, IWebResourceRequest
        {
            public Net.Uri? Url => Net.Uri.Parse(url);
            public bool IsRedirect => isRedirect;
        }
    }
}
