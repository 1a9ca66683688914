/*
 * A canvas that hands drawing to DrawFunc through a DrawHelper collecting visual units. With
 * AutoInvalidate on, each draw schedules another invalidation shortly after, so it redraws
 * continuously.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class CanvasExWidget : CanvasWidget
{
    public readonly BindableValue<bool> AutoInvalidateValue = new(false);
    public bool AutoInvalidate
    {
        get => AutoInvalidateValue.Value;
        set => AutoInvalidateValue.Value = value;
    }

    public Action<DrawHelper>? DrawFunc { get; set; }

    public CanvasExWidget()
    {
        // Toggling AutoInvalidate triggers a redraw.
        AutoInvalidateValue.Subscribe(InvalidateVisual);
    }

    public override IEnumerable<AVisualUnit> OnVisual(double width, double height)
    {
        var dh = new DrawHelper(width, height, new List<AVisualUnit>());
        OnVisual(dh);
        // DrawFunc runs before the first await, so Units is already filled here.
        return dh.Units;
    }

    public virtual async void OnVisual(DrawHelper dh)
    {
        DrawFunc?.Invoke(dh);
        if (AutoInvalidate)
        {
            await Task.Delay(1);
            InvalidateVisual();
        }
    }
}
