using Android.App;
using Android.Views;
using Widgets.Browser;
using Widgets.Camera;
using Widgets.Core;

namespace Widgets.Droid;

/// <summary>
/// Makes the Android view that shows a widget tree in an activity. Widgets that Android draws
/// itself (text input, browser, camera) get a native view of the type registered for them.
/// </summary>
public class ViewFactory
{
    private readonly Activity _activity;
    private readonly Dictionary<Type, Func<AWidget, View>> _nativeViews = new();

    public IImageFactory ImageFactory { get; } = new AndroidImageFactory();

    public ViewFactory(Activity activity)
    {
        _activity = activity;
        Register<TextInputWidget>(widget => new TextInputView(activity, widget));
        Register<BrowserWidget>(widget => new BrowserView(activity, widget));
        Register<CameraScannerWidget>(widget => new CameraScannerView(activity, widget));
    }

    /// <summary>
    /// Widgets of this exact type are shown by the view create makes.
    /// </summary>
    public void Register<TWidget>(Func<TWidget, View> create) where TWidget : AWidget
        => _nativeViews[typeof(TWidget)] = widget => create((TWidget)widget);

    public ViewGroup GetView(RootWidget root) => new WidgetsRootView(_activity, root, this);

    internal View? CreateNativeView(AWidget widget) => _nativeViews.TryGetValue(widget.GetType(), out var create) ? create(widget) : null;
}
