/*
 * Puts a small caption over an Entry and forwards its bindable properties to them. The caption's
 * text comes from Label. Text, Placeholder, Keyboard and IsPassword pass to the Entry. Text flows
 * both ways, so typing updates whatever is bound to Text.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Misalio.Views
{
    /// <summary>
    /// A labelled entry field: the small caption above, the text (two-way) below.
    /// </summary>
    public class TextBox : ContentView
    {
        /// <summary>
        /// TwoWay by default, so a page binding Text gets typed text back without naming a mode.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextBox), null, BindingMode.TwoWay);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(TextBox));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(TextBox));
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(TextBox), Keyboard.Default);
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(TextBox), false);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }

        /// <summary>
        /// The entry the user types into.
        /// </summary>
        public Entry Entry { get; }

        public TextBox()
        {
            // Alpha 102 of 255 makes the caption black at about 40% opacity.
            var caption = new Microsoft.Maui.Controls.Label { FontSize = 12, TextColor = Color.FromRgba(0, 0, 0, 102) };
            caption.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, new Binding(nameof(Label), source: this));
            Entry = new Entry { FontSize = 16 };
            // Two-way here carries typing from the Entry into Text and changes of Text into the
            // Entry.
            Entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            Entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
            Entry.SetBinding(InputView.KeyboardProperty, new Binding(nameof(Keyboard), source: this));
            Entry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPassword), source: this));
            Content = new VerticalStackLayout { Children = { caption, Entry } };
        }
    }
}
