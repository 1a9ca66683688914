namespace CalroVio.NewPages;

/// <summary>
/// A value that goes from one bound to the other over the duration, shaped by the easing.
/// </summary>
public class Animation : IFiniteAnimation
{
    public static readonly Func<double, double> EaseInOutQuad = t => t < 0.5 ? 2 * t * t : 1 - Math.Pow(-2 * t + 2, 2) / 2;
    public static readonly Func<double, double> EaseInOutCubic = t => t < 0.5 ? 4 * t * t * t : 1 - Math.Pow(-2 * t + 2, 3) / 2;
    public static readonly Func<double, double> EaseOutCubic = t => 1 - Math.Pow(1 - t, 3);

    /// <summary>
    /// Goes past the end a little before it settles.
    /// </summary>
    public static readonly Func<double, double> EaseOutBack = t => 1 + 2.70158 * Math.Pow(t - 1, 3) + 1.70158 * Math.Pow(t - 1, 2);

    private double _from, _to;
    private Func<double, double> _easing = t => t;
    private Action? _begin;
    private Action<double>? _callback;

    public TimeSpan Duration { get; private set; }

    public Animation WithDuration(double milliseconds)
    {
        Duration = TimeSpan.FromMilliseconds(milliseconds);
        return this;
    }

    public Animation WithBounds(double from, double to)
    {
        (_from, _to) = (from, to);
        return this;
    }

    public Animation WithEasing(Func<double, double> easing)
    {
        _easing = easing;
        return this;
    }

    public Animation WithBegin(Action begin)
    {
        _begin = begin;
        return this;
    }

    public Animation WithCallback(Action<double> callback)
    {
        _callback = callback;
        return this;
    }

    public double GetValue(TimeSpan time)
    {
        var progress = Duration <= TimeSpan.Zero ? 1 : Math.Clamp(time / Duration, 0, 1);
        return _from + (_to - _from) * _easing(progress);
    }

    /// <summary>
    /// Calls the callback with the value about every frame until the duration is over, the last
    /// time with the end value.
    /// </summary>
    public async void Play()
    {
        _begin?.Invoke();
        var start = DateTime.Now;
        for (var time = TimeSpan.Zero; time < Duration; time = DateTime.Now - start)
        {
            _callback?.Invoke(GetValue(time));
            await Task.Delay(16);
        }
        _callback?.Invoke(GetValue(Duration));
    }
}

/// <summary>
/// Animations one after another.
/// </summary>
public class SequenceAnimation : IFiniteAnimation
{
    private readonly List<IFiniteAnimation> _animations = new();

    public TimeSpan Duration => _animations.Aggregate(TimeSpan.Zero, (sum, it) => sum + it.Duration);

    public SequenceAnimation AddAnimation(IFiniteAnimation animation)
    {
        _animations.Add(animation);
        return this;
    }

    public double GetValue(TimeSpan time)
    {
        foreach (var animation in _animations)
        {
            if (time < animation.Duration || animation == _animations[^1])
                return animation.GetValue(time);
            time -= animation.Duration;
        }
        return 0;
    }
}

/// <summary>
/// Plays an animation forth, then back, and again, without end.
/// </summary>
public class PingPongInfiniteAnimation(IFiniteAnimation animation) : IAnimation
{
    public float GetValueF(TimeSpan time) => (float)GetValue(time);

    public double GetValue(TimeSpan time)
    {
        var duration = animation.Duration;
        if (duration <= TimeSpan.Zero)
            return animation.GetValue(TimeSpan.Zero);
        var phase = TimeSpan.FromTicks(time.Ticks % (2 * duration.Ticks));
        return animation.GetValue(phase < duration ? phase : 2 * duration - phase);
    }
}
