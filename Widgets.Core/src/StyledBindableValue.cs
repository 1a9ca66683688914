/*
 * Ranks where the current value came from (default, style or direct assignment), so that a style
 * can replace the default but never a value assigned through Value.
 */
namespace Widgets.Core
{
    public class StyledBindableValue<T> : BindableValue<T>
    {
        private const int _strengthDefault = 1;
        private const int _strengthStyled = _strengthDefault + 1;
        private const int _strengthManual = _strengthStyled + 1;
        private int _strength;

        public StyledBindableValue(T value = default) : base(value)
        {
            _strength = _strengthDefault;
        }

        public override T Value
        {
            get => base.Value;
            set
            {
                base.Value = value;
                _strength = _strengthManual;
            }
        }

        public void SetStyledValue(T value)
        {
            // A style applies only while the strength is default or styled, so a later style
            // replaces an earlier one, but nothing here lowers the strength once Value has been
            // set.
            if (_strength <= _strengthStyled)
            {
                base.Value = value;
                _strength = _strengthStyled;
            }
        }
    }
}
