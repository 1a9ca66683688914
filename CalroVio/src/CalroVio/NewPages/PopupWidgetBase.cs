/*
 * Hosts a popup as a fog that fills the container, with an optional foreground centered on it and
 * an optional backing drawn behind the foreground at the same bounds. Setting either bindable
 * value rebuilds the child list, and resizing the container runs the layout again.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class PopupWidgetBase : ContainerWidget
{
    public readonly BindableValue<AWidget?> BackgroundWidgetValue = new(null);

    public readonly BindableValue<AWidget?> ForegroundWidgetValue = new(null);

    readonly BorderWidget _fog;

    public PopupWidgetBase()
    {
        _fog = new BorderWidget()
        {
            FillColor = 0x00000059u,
        };
        BackgroundWidgetValue.Value = new BorderWidget()
        {
            Radius = 15,
            FillColor = (255, 255, 255),
        };

        Gestures.Add(SimpleClickGesture.Empty);

        SizeValue.Subscribe(_ => LayoutInternal());
        BackgroundWidgetValue.Subscribe(UpdateChildren);
        ForegroundWidgetValue.Subscribe(UpdateChildren);
    }

    protected void UpdateChildren()
    {
        // Without a foreground only the fog is shown, even if a backing is set.
        if (ForegroundWidgetValue.Value == null)
        {
            Widgets = _fog;
        } 
        else if (BackgroundWidgetValue.Value == null)
        {
            Widgets = ((AWidget)_fog, ForegroundWidgetValue.Value);
        }
        else
        {
            Widgets = ((AWidget)_fog, BackgroundWidgetValue.Value, ForegroundWidgetValue.Value);
        }
        LayoutInternal();
    }

    protected void LayoutInternal()
    {
        // At zero size there is nothing to center against; the size subscription runs the layout
        // again once a size is set.
        if (Size is { X: 0, Y: 0 })
        {
            return;
        }

        _fog.Position = (0, 0);
        _fog.Size = Size;
        var foreWidget = ForegroundWidgetValue.Value;
        if (foreWidget == null)
        {
            return;
        }

        // Example: a container of (400, 800) and a foreground of (300, 200) place the foreground
        // at (50, 300).
        foreWidget.Position = (Size - foreWidget.Size) * 0.5f;

        var backWidget = BackgroundWidgetValue.Value;
        if (backWidget == null)
        {
            return;
        }

        backWidget.Position = foreWidget.Position;
        backWidget.Size = foreWidget.Size;
    }

}
