/*
 * Shows a browser beneath a top menu with a thin progress bar, optionally layered with an
 * extension widget. Url, Html and OnNavigating pass straight through to the browser.
 * WebPageController builds the page, and RunAsync waits until either the menu's close action or a
 * hardware close completes a TaskCompletionSource, then calls the supplied callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Misalio;
using Widgets.Browser;
using Widgets.Core;
using Widgets.Ext;
using Widgets.Maui.Controls;

namespace CalroVio.NewPages;

internal class WebPageWidget : DefaultPageWidgetBase
{
    private readonly BrowserWidget _browser;
    public Action CloseAction;

    public string Url
    {
        get => _browser.Url;
        set => _browser.Url = value;
    }

    public string Html
    {
        get => _browser.Html;
        set => _browser.Html = value;
    }

    public Func<string, bool> OnNavigating
    {
        // The predicate is stored in the browser's CanNavigateToValue; the controller passes null
        // when none is given.
        get => _browser.CanNavigateToValue.Value;
        set => _browser.CanNavigateToValue.Value = value;
    }

    /// <summary>
    /// Invoked with each new value of the browser's current URL.
    /// </summary>
    public Action<string> OnNavigated { get; internal set; }

    public WebPageWidget(string title, TorlaToContainer servicesContainer, AWidget extension)
        : base(servicesContainer.ImageRepository, null)
    {
        var topInset = (float)servicesContainer.PlatformInfo.SafeAreaInsetsTop;
        var menu = new WhiteTopMenuWidget(servicesContainer.ImageRepository, title, topInset, () => CloseAction?.Invoke());
        var progress = new ProgressWidget
        {
            Visible = false,
            Constraints = { Height = 3, Bottom = -3 },
        };
        _browser = new BrowserWidget
        {
            Constraints = { Order = 10 },
        };
        _browser.CurrentUrlValue.Subscribe(it => OnNavigated?.Invoke(it));
        _browser.Credentials = new Dictionary<string, (string username, string password)>
        {
            ["staging.example"] = ("USERNAME_PLACEHOLDER", "PASSWORD_PLACEHOLDER"),
        };
        _browser.ProgressValue.Subscribe(() =>
        {
            var value = _browser.Progress;
            // The bar shows only for values strictly between 0 and 100, so both 0 and 100 hide it.
            if (0 < value && value < 100)
            {
                progress.Progress = value;
                progress.Visible = true;
            }
            else
            {
                progress.Visible = false;
            }
        });
        var browserPage = new VerticalGridWidget()
        {
            Widgets = (_browser, menu, progress),
        };
        // The extension is listed after the browser page, in the same way that later widgets sit
        // above earlier ones in the popup.
        if (extension != null)
            Widgets = (browserPage, extension);
        else
            Widgets = browserPage;
    }
}

internal class WebPageController : DefaultPageControllerBase
{
    private readonly WebPageWidget _page;
    private TaskCompletionSource _completion;

    public override DefaultPageWidgetBase Page => _page;

    public WebPageController(
        string title, TorlaToContainer servicesContainer,
        string url = null, string html = null, Func<string, bool> onNavigating = null, Action<string> onNavigated = null,
        ExtensionController extension = null)
    {
        _page = new WebPageWidget(title, servicesContainer, extension?.Widget)
        {
            Url = url,
            Html = html,
            OnNavigating = onNavigating,
            OnNavigated = onNavigated,
        };
    }

    public async Task RunAsync(Action completeWithClose)
    {
        // A new source is created on each run; HardwareClose before any run finds null and
        // completes nothing.
        _completion = new TaskCompletionSource();
        // TrySetResult lets repeated taps, or a tap plus a hardware close, complete the source
        // once without throwing.
        _page.CloseAction = () => _completion.TrySetResult();
        await _completion.Task;
        completeWithClose();
    }

    public override bool HardwareClose()
    {
        // Always reports the close as handled, whether or not a run was waiting.
        _completion?.TrySetResult();
        return true;
    }
}
