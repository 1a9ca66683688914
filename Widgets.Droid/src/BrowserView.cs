/*
 * Keeps an Android WebView in step with a BrowserWidget. The constructor enables JavaScript and
 * DOM storage. It installs a client that asks the widget before each navigation and writes the
 * page URL back, and a chrome client that writes load progress back. Changes to the widget's URL
 * or HTML both reload through Load, which also runs once at the end of construction.
 */
using Android.Content;
using Android.Webkit;
using Widgets.Browser;

namespace Widgets.Droid;

/// <summary>
/// A WebView joined to a BrowserWidget: it loads the widget's URL or HTML, asks CanNavigateTo
/// before each navigation, and reports the current URL and the progress back; credentials answer
/// the hosts that ask for them.
/// </summary>
internal class BrowserView : WebView, IDisposable
{
    private readonly List<IDisposable> _subscriptions = new();

    public BrowserView(Context context, BrowserWidget widget) : base(context)
    {
        Settings.JavaScriptEnabled = true;
        Settings.DomStorageEnabled = true;
        SetWebViewClient(new Client(widget));
        SetWebChromeClient(new Chrome(widget));
        _subscriptions.Add(widget.UrlValue.SubscribeToChanges(() => Load(widget)));
        _subscriptions.Add(widget.HtmlValue.SubscribeToChanges(() => Load(widget)));
        Load(widget);
    }

    private void Load(BrowserWidget widget)
    {
        // HTML takes precedence, and the URL then serves only as the base for its relative links.
        // With both null, nothing is loaded and the current page stays.
        if (widget.Html != null)
            LoadDataWithBaseURL(widget.Url, widget.Html, "text/html", "utf-8", null);
        else if (widget.Url != null)
            LoadUrl(widget.Url);
    }

    /// <summary>
    /// Because the class lists IDisposable again, a call through IDisposable reaches this method,
    /// which ends the subscriptions. WidgetsRootView makes such a call when the widget leaves.
    /// </summary>
    public new void Dispose() => _subscriptions.ForEach(it => it.Dispose());

    private class Client(BrowserWidget widget) : WebViewClient
    {
        /// <summary>
        /// Returning true cancels the navigation, so a URL that CanNavigateTo refuses is blocked. A
        /// request without a URL goes ahead.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView? view, IWebResourceRequest? request)
            => request?.Url?.ToString() is { } url && !widget.CanNavigateTo(url);

        public override void OnPageStarted(WebView? view, string? url, Android.Graphics.Bitmap? favicon) => widget.CurrentUrlValue.Value = url;

        public override void OnPageFinished(WebView? view, string? url) => widget.CurrentUrlValue.Value = url;

        public override void OnReceivedHttpAuthRequest(WebView? view, HttpAuthHandler? handler, string? host, string? realm)
        {
            // A host without stored credentials gets Cancel.
            if (host != null && widget.Credentials.TryGetValue(host, out var credentials))
                handler?.Proceed(credentials.username, credentials.password);
            else
                handler?.Cancel();
        }
    }

    private class Chrome(BrowserWidget widget) : WebChromeClient
    {
        public override void OnProgressChanged(WebView? view, int newProgress) => widget.ProgressValue.Value = newProgress;
    }
}
