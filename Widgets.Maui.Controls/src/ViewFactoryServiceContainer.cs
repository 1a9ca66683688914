using Android.App;
using Android.Content;
using Widgets.Droid;

namespace Widgets.Maui.Controls;

/// <summary>
/// One factory per Context, kept while that Context lives; the cache does not keep an Activity
/// alive once it is destroyed.
/// </summary>
public class ViewFactoryServiceContainer
{
    private static readonly List<Action<ViewFactory>> _registrations = new();
    private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Context, ViewFactory> _cache = new();

    public static void AddRegistration(Action<ViewFactory> registration)
    {
        _registrations.Add(registration);
    }

    /// <summary>
    /// The Context must be an Activity, or the cast throws. Registrations added after a factory
    /// exists never run on it.
    /// </summary>
    public static ViewFactory GetFactory(Context context)
    {
        if (!_cache.TryGetValue(context, out var factory))
        {
            _cache.AddOrUpdate(context, factory = new ViewFactory((Activity)context));

            foreach (var registration in _registrations) registration(factory);
        }

        return factory;
    }
}
