/*
 * Exposes a BindableValue without its setter. Value reads through to the wrapped value, and
 * Changed handlers are attached to and detached from the wrapped value's event.
 */
using System;

namespace Widgets.Core
{
    public class ReadOnlyBindableValue<T> : IBindableValue<T>
    {
        private readonly BindableValue<T> _bindableValue;

        public ReadOnlyBindableValue(BindableValue<T> bindableValue)
        {
            _bindableValue = bindableValue;
        }

        public T Value => _bindableValue.Value;

        public event Action Changed
        {
            add => _bindableValue.Changed += value;
            remove => _bindableValue.Changed -= value;
        }
    }
}
