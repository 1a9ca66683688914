namespace Widgets.Core;

/// <summary>
/// Base of every widget: place and size in the parent's coordinates, visibility, layout
/// constraints for the parent, gestures and a style id for the theme.
/// </summary>
public abstract class AWidget
{
    public readonly BindableValue<Vector2> PositionValue = new();
    public readonly BindableValue<Vector2> SizeValue = new();
    public readonly BindableValue<bool> VisibleValue = new(true);
    public readonly BindableValue<string?> StyleIdValue = new(null);

    public LayoutConstraints Constraints { get; } = new();

    public List<AGesture> Gestures { get; } = new();

    public AWidget? Parent { get; private set; }

    public Vector2 Position
    {
        get => PositionValue.Value;
        set => PositionValue.Value = value;
    }

    public Vector2 Size
    {
        get => SizeValue.Value;
        set => SizeValue.Value = value;
    }

    public float X
    {
        get => Position.X;
        set => Position = (value, Position.Y);
    }

    public float Y
    {
        get => Position.Y;
        set => Position = (Position.X, value);
    }

    public float Width
    {
        get => Size.X;
        set => Size = (value, Size.Y);
    }

    public float Height
    {
        get => Size.Y;
        set => Size = (Size.X, value);
    }

    public bool Visible
    {
        get => VisibleValue.Value;
        set => VisibleValue.Value = value;
    }

    public string? StyleId
    {
        get => StyleIdValue.Value;
        set => StyleIdValue.Value = value;
    }

    /// <summary>
    /// The children, in drawing order: later ones on top.
    /// </summary>
    public virtual IEnumerable<AWidget> InnerWidgets => Array.Empty<AWidget>();

    /// <summary>
    /// False keeps the theme from the children: the widget styles them itself.
    /// </summary>
    protected virtual bool PropagateTheme => true;

    /// <summary>
    /// True when children outside this widget's bounds are neither seen nor touched.
    /// </summary>
    protected internal virtual bool ClipsChildren => false;

    protected AWidget()
    {
        PositionValue.SubscribeToChanges(NotifyChanged);
        SizeValue.SubscribeToChanges(NotifyChanged);
        VisibleValue.SubscribeToChanges(NotifyChanged);
        StyleIdValue.SubscribeToChanges(() => ReachingTheme?.Apply(this, StyleId));
    }

    public RootWidget? Root
    {
        get
        {
            var widget = this;
            while (widget.Parent != null)
                widget = widget.Parent;
            return widget as RootWidget;
        }
    }

    /// <summary>
    /// Position in the root's coordinates.
    /// </summary>
    public Vector2 AbsolutePosition
    {
        get
        {
            var (x, y) = (0f, 0f);
            for (var widget = this; widget != null && widget is not RootWidget; widget = widget.Parent)
            {
                x += widget.X;
                y += widget.Y;
            }
            return (x, y);
        }
    }

    /// <summary>
    /// The root's theme, as far as every parent on the way passes it on.
    /// </summary>
    private ITheme? ReachingTheme => Parent == null
        ? (this as RootWidget)?.Theme
        : Parent.PropagateTheme ? Parent.ReachingTheme : null;

    internal void ApplyTheme(ITheme theme)
    {
        theme.Apply(this, StyleId);
        if (!PropagateTheme)
            return;
        foreach (var child in InnerWidgets)
            child.ApplyTheme(theme);
    }

    /// <summary>
    /// Makes this the child's parent and styles the child with the theme that reaches it.
    /// </summary>
    protected void Adopt(AWidget? child)
    {
        if (child == null)
            return;
        child.Parent = this;
        if (child.ReachingTheme is { } theme)
            child.ApplyTheme(theme);
        NotifyChanged();
    }

    protected void Release(AWidget? child)
    {
        if (child != null && child.Parent == this)
            child.Parent = null;
    }

    /// <summary>
    /// Tells the root that what it shows has changed.
    /// </summary>
    protected internal void NotifyChanged() => Root?.RaiseChanged();
}
