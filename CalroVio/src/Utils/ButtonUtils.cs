/*
 * Attaches tap behaviour to MAUI views and exposes taps and button clicks as Rx observables. The
 * Command attached property rewires a view's tap recognizers whenever it changes, and accepts
 * either an ICommand or a plain Action. ObserveTapped and ObserveSimpleTapped reuse the view's
 * first TapGestureRecognizer or add one, then forward each Tapped event to the subscriber until
 * the subscription is disposed. TappedColor is read by ObserveTapped when it has to create a
 * recognizer, and it drives a short background flash through StartClickAnimation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Command = Microsoft.Maui.Controls.Command;

namespace Utils
{
    /// <summary>
    /// Удобные расширения для работы с кнопками
    /// </summary>
    public static class ButtonUtils
    {
        /// <summary>
        /// Цвет при нажатии (анимация фона)
        /// </summary>
        public static readonly BindableProperty TappedColorProperty = BindableProperty.CreateAttached(
            "TappedColor",
            typeof(Color),
            typeof(ButtonUtils),
            Colors.Transparent);

        public static Color GetTappedColor(BindableObject bindable)
        {
            return (Color)bindable.GetValue(TappedColorProperty);
        }

        public static void SetTappedColor(BindableObject bindable, Color value)
        {
            bindable.SetValue(TappedColorProperty, value);
        }

        /// <summary>
        /// Команда при нажатии
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached(
            "Command",
            typeof(object),
            typeof(ButtonUtils),
            null,
            propertyChanged: OnCommandChanged);

        public static ICommand GetCommand(BindableObject bindable)
        {
            return (ICommand)bindable.GetValue(CommandProperty);
        }

        public static void SetCommand(BindableObject bindable, ICommand value)
        {
            bindable.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Runs on every change of the attached Command. All tap recognizers on the view are
        /// removed first, including any added by ObserveTapped or ObserveSimpleTapped, so a new
        /// value replaces the old one rather than adding to it. A null or unsupported value leaves
        /// the view with none, and bindables that are not a View are ignored.
        /// </summary>
        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is View view)
            {
                // ToList takes a snapshot of the matches, so the collection is not modified while
                // it is being enumerated.
                foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    view.GestureRecognizers.Remove(recognizer);

                switch (newValue)
                {
                    case ICommand cmd:
                        view.GestureRecognizers.Add(new TapGestureRecognizer { Command = cmd });
                        break;
                    // The Action is wrapped in a Command built from an Action, so the tap's
                    // command parameter is not passed to it.
                    case Action action:
                        view.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(action) });
                        break;
                }
            }
        }

        /// <summary>
        /// Реактивное событие клика (ориентировано на кнопку)
        /// </summary>
        public static IObservable<EventArgs> ObserveClicked(this Button self)
        {
            // Each subscription adds its own Clicked handler, and disposing it removes exactly
            // that handler, so several subscribers can coexist on one button.
            return Observable.Create<EventArgs>(observer =>
            {
                EventHandler handler = (s, e) => observer.OnNext(e);

                self.Clicked += handler;

                return () =>
                {
                    self.Clicked -= handler;
                };
            });
        }

        /// <summary>
        /// Реактивное событие нажатия (с анимацией фона через старт таск, не ориентировано на кнопку)
        /// </summary>
        public static IObservable<Unit> ObserveTapped<TView>(this TView self) where TView : View
        {
            return Observable.Create<Unit>(observer =>
            {
                // A new recognizer is created only when the view has no TapGestureRecognizer. An
                // existing one, such as one set through the Command property, is reused as is, so
                // no flash animation is attached in that case.
                var gesture = self.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

                if (gesture == null)
                {
                    // Both colours are captured once, when the recognizer is created, so later
                    // changes to the background or to TappedColor are not seen by the flash. With
                    // the default Transparent tapped colour no animation runs.
                    Color baseColor = self.BackgroundColor;
                    Color tappedColor = GetTappedColor(self);
                    gesture = new TapGestureRecognizer()
                    {
                        Command = new Command(o =>
                        {
                            if (tappedColor != Colors.Transparent)
                                self.StartClickAnimation(tappedColor, baseColor);
                        })
                    };
                    self.GestureRecognizers.Add(gesture);
                }

                // The recognizer's Command plays the flash, while this Tapped handler feeds the
                // observer. Disposing removes only the handler and leaves the recognizer on the
                // view.
                EventHandler<TappedEventArgs> handler = (s, e) => observer.OnNext(Unit.Default);

                gesture.Tapped += handler;

                return () =>
                {
                    gesture.Tapped -= handler;
                };
            });
        }

        /// <summary>
        /// Анимация нажатия (анимация с таском, не ориентировано на кнопку)
        /// </summary>
        public static async void StartClickAnimation(this View self, Color clickColor, Color baseColor)
        {
            // async void, so callers don't wait for it. Example: the view shows clickColor for
            // about 100 ms and then baseColor. Any exception thrown while setting the colours is
            // swallowed here instead of escaping the method.
            try
            {
                self.BackgroundColor = clickColor;
                await Task.Delay(100);
                self.BackgroundColor = baseColor;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Простое реактивное событие нажатия (без анимации)
        /// </summary>
        public static IObservable<Unit> ObserveSimpleTapped<TView>(this TView self) where TView : View
        {
            return Observable.Create<Unit>(observer =>
            {
                // Uses the same reuse-or-create step as ObserveTapped, but a newly created
                // recognizer gets no command, so taps only reach the subscribers.
                var gesture = self.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

                if (gesture == null)
                {
                    gesture = new TapGestureRecognizer();
                    self.GestureRecognizers.Add(gesture);
                }

                EventHandler<TappedEventArgs> handler = (s, e) => observer.OnNext(Unit.Default);

                gesture.Tapped += handler;

                return () =>
                {
                    gesture.Tapped -= handler;
                };
            });
        }
    }
}
