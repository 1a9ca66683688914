/*
 * Maps a bound boolean to TrueValue or FalseValue. Null or a non-bool value gives FalseValue.
 */
using System;
using System.Globalization;

namespace Utils
{
    public partial class BoolToValueExtension
    {
        public object TrueValue { get; set; }

        public object FalseValue { get; set; }

        /// <summary>
        /// TrueValue for true, FalseValue for anything else.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? TrueValue : FalseValue;
        }
    }
}
