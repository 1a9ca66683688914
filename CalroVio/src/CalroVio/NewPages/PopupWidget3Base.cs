/*
 * Layers a fog, a white rounded backing and a foreground supplied by the caller. The backing is
 * moved and resized to the foreground's position and size whenever either changes. The foreground
 * is placed by its own constraints, not by this class.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class PopupWidget3Base : OverflowWidget
{
    readonly AWidget _foreground;
    readonly BorderWidget _fog;
    readonly BorderWidget _background;

    public PopupWidget3Base(AWidget foreground)
    {
        _foreground = foreground;
        _fog = new BorderWidget() { FillColor = 0x00000059u };
        _background = new BorderWidget()
        {
            Constraints = { UseActualWidth = true, UseActualHeight = true },
            Radius = 15,
            FillColor = (255, 255, 255),
        };

        Gestures.Add(SimpleClickGesture.Empty);
        Widgets = (_fog, _background, foreground);

        foreground.PositionValue.Subscribe(_ => UpdateBackground());
        foreground.SizeValue.Subscribe(_ => UpdateBackground());
    }

    void UpdateBackground()
    {
        _background.Position = _foreground.Position; 
        _background.Size = _foreground.Size; 
    }
}
