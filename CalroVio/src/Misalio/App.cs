namespace Misalio;

/// <summary>
/// The MAUI application: one window, showing the page the flow sets.
/// </summary>
public class App : Application
{
    private Window _window;

    public Page CurrentPage { get; private set; }

    public event Action<Page> PageChanged;

    public void SetMainPage(Page page)
    {
        CurrentPage = page;
        if (_window != null)
            _window.Page = page;
        PageChanged?.Invoke(page);
    }

    protected override Window CreateWindow(IActivationState activationState) => _window = new Window(CurrentPage ?? new ContentPage());
}
