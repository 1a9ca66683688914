using Utils;

namespace Widgets.Core;

/// <summary>
/// What a parent reads to place a child: margins, fixed sizes, order and flags, by key. Every
/// change raises Changed, so the parent lays out again.
/// </summary>
public class LayoutConstraints
{
    private readonly Dictionary<string, float> _values = new();

    public event Action? Changed;

    public float Left { set => Set("left", value); }
    public float Right { set => Set("right", value); }
    public float Top { set => Set("top", value); }
    public float Bottom { set => Set("bottom", value); }
    public float Width { set => Set("width", value); }

    public float Height
    {
        get => TryGetHeight(out var height) ? height : 0;
        set => Set("height", value);
    }

    public int Order { set => Set("order", value); }

    public float LeftRight
    {
        set
        {
            Left = value;
            Right = value;
        }
    }

    public float TopBottom
    {
        set
        {
            Top = value;
            Bottom = value;
        }
    }

    public (float Width, float Height) Size
    {
        set
        {
            Width = value.Width;
            Height = value.Height;
        }
    }

    /// <summary>
    /// The parent takes the child's own width as fixed.
    /// </summary>
    public bool UseActualWidth { set => Set("use_actual_width", value ? 1 : 0); }

    public bool UseActualHeight { set => Set("use_actual_height", value ? 1 : 0); }

    public bool TryGetFloatValue(string key, out float value) => _values.TryGetValue(key, out value);

    public bool TryGetWidth(out float value) => TryGetFloatValue("width", out value);

    public bool TryGetHeight(out float value) => TryGetFloatValue("height", out value);

    public bool TryGetOrder(out int order)
    {
        var found = TryGetFloatValue("order", out var value);
        order = (int)value;
        return found;
    }

    public LayoutConstraints WithWidth(float width)
    {
        Width = width;
        return this;
    }

    /// <summary>
    /// Runs action on every change until the disposables are cleared; not at once.
    /// </summary>
    public void Subscribe(Action action, CompositeDisposable disposables)
    {
        Changed += action;
        disposables.Add(() => Changed -= action);
    }

    private void Set(string key, float value)
    {
        if (_values.TryGetValue(key, out var old) && old.Equals(value))
            return;
        _values[key] = value;
        Changed?.Invoke();
    }
}

/// <summary>
/// Margins and proportions as grids and stacks read them; a proportion defaults to 1.
/// </summary>
public static class LayoutParamsUtils
{
    public static bool TryGetLeft(LayoutConstraints constraints, out float value) => constraints.TryGetFloatValue("left", out value);
    public static bool TryGetRight(LayoutConstraints constraints, out float value) => constraints.TryGetFloatValue("right", out value);
    public static bool TryGetTop(LayoutConstraints constraints, out float value) => constraints.TryGetFloatValue("top", out value);
    public static bool TryGetBottom(LayoutConstraints constraints, out float value) => constraints.TryGetFloatValue("bottom", out value);
    public static bool TryGetHeight(LayoutConstraints constraints, out float value) => constraints.TryGetHeight(out value);
    public static bool TryGetWidthProportional(LayoutConstraints constraints, out float value) => constraints.TryGetFloatValue("width_proportional", out value);
    public static bool TryGetHeightProportional(LayoutConstraints constraints, out float value) => constraints.TryGetFloatValue("height_proportional", out value);
}
