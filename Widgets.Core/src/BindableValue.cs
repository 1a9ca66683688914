/*
 * Holds a value of T and notifies subscribers whenever an assignment changes it by Equals
 * comparison. Adding a handler through Changed runs it at once, so the Subscribe and Add overloads
 * see the current value immediately, while SubscribeToChanges attaches to the raw event and waits
 * for the next change. IEnumerable lets collection-initializer syntax reach the Add overloads.
 */
using System.Collections;
using Utils;

namespace Widgets.Core;

public class BindableValue<T> : IBindableValue<T>, IEnumerable
{
    private T _value;
    private event Action _changed;
    
    public virtual T Value
    {
        get => _value;
        set
        {
            // Static Equals accepts null on either side, so assigning an equal value, including
            // null over null, raises nothing.
            if (!Equals(_value, value))
            {
                _value = value;
                _changed?.Invoke();
            }
        }
    }
    
    public event Action Changed
    {
        add
        {
            _changed += value;
            // Runs the new handler once right after attaching it, before any change occurs.
            value();
        }
        remove => _changed -= value;
    }

    public bool TrySetValue(object value)
    {
        if (value is T typedValue)
        {
            Value = typedValue;
            return true;
        }

        return false;
    }

    public BindableValue(T value = default)
    {
        _value = value;
    }

    public override string ToString()
    {
        return $"BindableValue<{typeof(T).Name}>({Value})";
    }

    /// <summary>
    /// Runs action now and on every change.
    /// </summary>
    public void Subscribe(Action action) => Changed += action;

    public void Subscribe(Action<T> action) => Changed += () => action(Value);

    /// <summary>
    /// As Subscribe, until the disposables are cleared.
    /// </summary>
    public void Subscribe(Action action, CompositeDisposable disposables)
    {
        Changed += action;
        disposables.Add(() => Changed -= action);
    }

    /// <summary>
    /// Runs action on later changes only, until the result is disposed.
    /// </summary>
    public IDisposable SubscribeToChanges(Action action)
    {
        _changed += action;
        return new DisposableAction(() => _changed -= action);
    }

    /// <summary>
    /// Value is read when the event fires, so the handler gets the newly assigned value.
    /// </summary>
    public IDisposable SubscribeToChanges(Action<T> action) => SubscribeToChanges(() => action(Value));

    public void Add(Action<T> changed)
    {
        Changed += () =>
        {
            changed(Value);
        };
    }
    
    public void Add(T value)
    {
        Value = value;
    }
    
    IEnumerator IEnumerable.GetEnumerator()
    {
        // Enumerating always throws.
        throw new NotSupportedException();
    }
}
