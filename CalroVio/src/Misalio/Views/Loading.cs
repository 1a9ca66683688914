using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Misalio.Views
{
    /// <summary>
    /// Covers the page with a running indicator while it waits.
    /// </summary>
    public class Loading : ContentView
    {
        public Loading()
        {
            BackgroundColor = Color.FromRgba(255, 255, 255, 160);
            Content = new ActivityIndicator { IsRunning = true, Color = Color.FromRgb(0x52, 0xBE, 0xFF), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        }
    }
}
