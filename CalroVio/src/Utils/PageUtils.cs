/*
 * Lets a page bind a command to the hardware Back button through the HardwareBackCommand attached
 * property. OnBackButtonPressed runs that command if one is set, and otherwise runs the fallback
 * passed in.
 */
using Microsoft.Maui.Controls;
using System.Windows.Input;

namespace Utils
{
    public static class PageUtils
    {
        /// <summary>
        /// Команда при нажатии аппаратной кнопки "Назад"
        /// </summary>
        public static readonly BindableProperty HardwareBackCommandProperty = BindableProperty.CreateAttached(
            "HardwareBackCommand",
            typeof(ICommand),
            typeof(PageUtils),
            null);

        public static ICommand GetHardwareBackCommand(BindableObject bindable)
        {
            return (ICommand)bindable.GetValue(HardwareBackCommandProperty);
        }

        public static void SetHardwareBackCommand(BindableObject bindable, ICommand value)
        {
            bindable.SetValue(HardwareBackCommandProperty, value);
        }

        /// <summary>
        /// "Назад"
        /// </summary>
        public static bool OnBackButtonPressed(BindableObject bindableObject, System.Func<bool> onBackButtonPressed)
        {
            // With a command set, it runs with the page's BindingContext as its parameter and true
            // is returned, without consulting CanExecute. Without one, the fallback's result is
            // returned.
            var cmd = PageUtils.GetHardwareBackCommand(bindableObject);
            if (cmd == null)
                return onBackButtonPressed();
            cmd.Execute(bindableObject.BindingContext);
            return true;
        }
    }
}
