/*
 * Caps a view's width through the MaxWidth attached property and finds views of a given type in a
 * view tree. Setting MaxWidth subscribes a SizeChanged handler. When the laid-out width exceeds
 * the cap, that handler pins WidthRequest to the cap and centres the view horizontally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Microsoft.Maui.Controls;

namespace Utils
{
    internal static class ViewUtils
    {
        /// <summary>
        /// Ширина которой не должен превышать элемент.
        /// При превышении, ширина элемента ставится в своей ширине или в заданной.
        /// </summary>
        public static readonly BindableProperty MaxWidthProperty = BindableProperty.CreateAttached(
            "MaxWidth",
            typeof(double),
            typeof(ViewUtils),
            double.MaxValue,
            propertyChanged: OnMaxWidthChanged);

        public static double GetMaxWidth(BindableObject bindable)
        {
            return (double)bindable.GetValue(MaxWidthProperty);
        }

        public static void SetMaxWidth(BindableObject bindable, double value)
        {
            bindable.SetValue(MaxWidthProperty, value);
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps a single handler across repeated changes. The
        /// handler stays attached even if MaxWidth returns to its default of double.MaxValue, where
        /// the width test can never pass.
        /// </summary>
        private static void OnMaxWidthChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is View view)
            {
                view.SizeChanged -= ViewOnSizeChanged;
                view.SizeChanged += ViewOnSizeChanged;
            }
        }

        private static void ViewOnSizeChanged(object sender, EventArgs e)
        {
            if (sender is View view)
            {
                var maxWidth = ViewUtils.GetMaxWidth(view);
                // Example: MaxWidth 400 and a laid-out width of 500 give WidthRequest 400 and
                // Center. Widths at or below the cap leave WidthRequest and HorizontalOptions as
                // they are, even if they were set here earlier.
                if (view.Width > maxWidth)
                {
                    view.WidthRequest = maxWidth;
                    view.HorizontalOptions = LayoutOptions.Center;
                }
            }
        }

        /// <summary>
        /// Вьюхи по типу
        /// </summary>
        public static IEnumerable<TView> FindByClass<TView>(this IView self) where TView : View
        {
            // Lazy, depth-first and pre-order: the view itself comes first if it is a TView, then
            // the matches inside each Layout child in order. Views that are not a Layout are not
            // searched below.
            if (self is TView myView)
            {
                yield return myView;
            }
            if (self is Layout layout)
            {
                foreach (var view in layout.Children.SelectMany(FindByClass<TView>))
                {
                    yield return view;
                }
            }
        }
    }
}
