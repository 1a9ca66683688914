/*
 * Fills its area with an offline message and a "Try again" button that runs whatever command is
 * set on this view's Command property.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Misalio.Views
{
    /// <summary>
    /// Says the device is offline; its button runs Command.
    /// </summary>
    public class NoInternet : ContentView
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(NoInternet));

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        public NoInternet()
        {
            BackgroundColor = Colors.White;
            var close = new ButtonPrimary { Text = "Try again" };
            // Binding to this view, not the BindingContext, lets a Command set or bound later
            // reach the button.
            close.SetBinding(Button.CommandProperty, new Binding(nameof(Command), source: this));
            Content = new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Spacing = 20,
                Padding = 20,
                Children =
                {
                    new Label { Text = "No internet connection", FontSize = 18, HorizontalOptions = LayoutOptions.Center },
                    close
                }
            };
        }
    }
}
