using CalroVio.NewPages;
using Widgets.Core;
using Widgets.Maui.Controls;

namespace Misalio.Pages2;

/// <summary>
/// A page that shows its controller's widget page, styled by the theme; the back button goes to
/// the controller.
/// </summary>
internal class WidgetsHostPage : ContentPage
{
    private readonly WidgetsHostControl _host = new();
    private DefaultPageControllerBase _controller;

    public WidgetsHostPage()
    {
        Content = _host;
    }

    public DefaultPageControllerBase Controller
    {
        get => _controller;
        set
        {
            _controller = value;
            _host.Content = value?.Page;
        }
    }

    public ITheme Theme
    {
        get => _host.Theme;
        set => _host.Theme = value;
    }

    protected override bool OnBackButtonPressed() => _controller?.HardwareClose() ?? base.OnBackButtonPressed();
}
