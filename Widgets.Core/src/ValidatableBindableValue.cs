/*
 * Passes every value through the validator before storing it, including the initial one, so a
 * clamping validator keeps the stored value in range.
 */
using System;

namespace Widgets.Core
{
    public class ValidatableBindableValue<T> : BindableValue<T>
    {
        private readonly Func<T, T> _validator;

        public ValidatableBindableValue(Func<T, T> validator, T value = default) : base(validator(value))
        {
            _validator = validator;
        }

        public override T Value
        {
            get => base.Value;
            set => base.Value = _validator(value);
        }
    }
}
