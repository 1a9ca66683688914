using Widgets.Core;

namespace Widgets.Browser;

/// <summary>
/// A web page shown by the platform's browser: from Url or Html. The platform asks
/// CanNavigateTo before each navigation and reports the current URL and the loading progress.
/// </summary>
public class BrowserWidget : AWidget
{
    public readonly BindableValue<string?> UrlValue = new(null);
    public readonly BindableValue<string?> HtmlValue = new(null);
    public readonly BindableValue<Func<string, bool>?> CanNavigateToValue = new(null);
    public readonly BindableValue<string?> CurrentUrlValue = new(null);
    public readonly BindableValue<int> ProgressValue = new(0);

    public string? Url
    {
        get => UrlValue.Value;
        set => UrlValue.Value = value;
    }

    public string? Html
    {
        get => HtmlValue.Value;
        set => HtmlValue.Value = value;
    }

    public int Progress => ProgressValue.Value;

    /// <summary>
    /// User name and password for each host that asks for them.
    /// </summary>
    public Dictionary<string, (string username, string password)> Credentials { get; set; } = new();

    /// <summary>
    /// True when nothing refuses the URL.
    /// </summary>
    public bool CanNavigateTo(string url) => CanNavigateToValue.Value?.Invoke(url) ?? true;
}
