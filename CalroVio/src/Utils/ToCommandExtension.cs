using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Utils
{
    /// <summary>
    /// Конвертер действия в команду: an Action, or an Action&lt;object&gt; given the command's
    /// parameter, becomes the ICommand a button or gesture binds to.
    /// </summary>
    public class ToCommandExtension : IValueConverter, IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            Action action => new Command(action),
            Action<object> action => new Command(action),
            _ => null
        };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
