namespace Widgets.Core;

/// <summary>
/// Shows its content at its own width and moves it up by ScrollY; a drag or the wheel scrolls it
/// within the content's height.
/// </summary>
public class ScrollWidget : AWidget, IDragTarget
{
    public readonly BindableValue<AWidget?> ContentValue = new(null);
    public readonly BindableValue<float> ScrollYValue = new(0);

    private AWidget? _content;

    public AWidget? Content
    {
        get => ContentValue.Value;
        set => ContentValue.Value = value;
    }

    public override IEnumerable<AWidget> InnerWidgets => Content == null ? Array.Empty<AWidget>() : new[] { Content };

    protected internal override bool ClipsChildren => true;

    public ScrollWidget()
    {
        ContentValue.SubscribeToChanges(() =>
        {
            if (_content != null)
            {
                _content.SizeValue.Changed -= LayoutContent;
                Release(_content);
            }
            _content = Content;
            Adopt(_content);
            if (_content != null)
                _content.SizeValue.Changed += LayoutContent;
        });
        SizeValue.SubscribeToChanges(LayoutContent);
        ScrollYValue.SubscribeToChanges(LayoutContent);
    }

    private void LayoutContent()
    {
        if (_content == null)
            return;
        _content.Width = Width;
        _content.Position = (0, -ScrollYValue.Value);
    }

    /// <summary>
    /// Scrolls by delta, kept between the top and the end of the content.
    /// </summary>
    public void ScrollBy(float delta)
    {
        var max = Math.Max(0, (Content?.Height ?? 0) - Height);
        ScrollYValue.Value = Math.Clamp(ScrollYValue.Value + delta, 0, max);
    }

    bool IDragTarget.Vertical => true;

    void IDragTarget.Drag(float dx, float dy) => ScrollBy(-dy);

    void IDragTarget.EndDrag()
    {
    }
}

/// <summary>
/// A widget that a drag along its axis moves; the root gives it the finger once the drag is long
/// enough, and the widget under the finger gets a cancel.
/// </summary>
internal interface IDragTarget
{
    bool Vertical { get; }

    void Drag(float dx, float dy);

    void EndDrag();
}
