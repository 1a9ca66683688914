using System;
using Microsoft.Maui.Controls;

namespace Misalio.Views
{
    /// <summary>
    /// A view painted by its Draw handlers (ImageUtils' Css and Resource).
    /// </summary>
    public class CssView : View
    {
        public event EventHandler<AK.Graphics> Draw;
    }
}
