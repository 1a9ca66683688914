/*
 * Lets one instance act as both a XAML markup extension and a value converter: ProvideValue hands
 * back the instance itself, so markup that names the extension receives the converter directly.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Utils
{
    /// <summary>
    /// Простой конвертер bool значения
    /// </summary>
    public partial class BoolToValueExtension : IValueConverter, IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
