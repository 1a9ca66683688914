using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Misalio.Views
{
    /// <summary>
    /// The app's main action button: white text on its blue.
    /// </summary>
    public class ButtonPrimary : Button
    {
        public ButtonPrimary()
        {
            BackgroundColor = Color.FromRgb(0x52, 0xBE, 0xFF);
            TextColor = Colors.White;
            FontSize = 16;
            CornerRadius = 6;
        }
    }
}
