namespace Widgets.Core;

/// <summary>
/// A widget that draws itself from visual units in its own coordinates.
/// </summary>
public class CanvasWidget : AWidget
{
    public Func<double, double, IEnumerable<AVisualUnit>>? OnVisualFunc { get; set; }

    private IReadOnlyList<AVisualUnit>? _visual;

    public CanvasWidget()
    {
        SizeValue.SubscribeToChanges(InvalidateVisual);
    }

    public virtual IEnumerable<AVisualUnit> OnVisual(double width, double height)
        => OnVisualFunc?.Invoke(width, height) ?? Array.Empty<AVisualUnit>();

    /// <summary>
    /// Asks for a new OnVisual; several calls before the next draw make one.
    /// </summary>
    public void InvalidateVisual()
    {
        _visual = null;
        NotifyChanged();
    }

    /// <summary>
    /// The units to draw now, built by OnVisual when invalidated or resized.
    /// </summary>
    public IReadOnlyList<AVisualUnit> Visual => _visual ??= OnVisual(Width, Height).ToList();
}
