/*
 * Negates a bool for XAML bindings. As a markup extension it returns itself, so it can be used
 * inline as the converter.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Utils
{
    /// <summary>
    /// Конвертер bool значения
    /// </summary>
    public class InvertBoolExtension : IValueConverter, IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Returns true only for a boxed false. True, null and values that are not bool all give
        /// false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool myValue && myValue == false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
