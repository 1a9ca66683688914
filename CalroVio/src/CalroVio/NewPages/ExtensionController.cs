/*
 * Supplies an optional overlay widget for a web page. The base controller returns no widget, while
 * the popup controller builds a dimmed full-screen layer holding a white rounded card with a
 * title, a multiline message and a close image. A click gesture on the outer container hides the
 * whole overlay.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class ExtensionController
{
    /// <summary>
    /// A null result means no extension, and WebPageWidget adds the extension only when this value
    /// is non-null.
    /// </summary>
    public virtual AWidget Widget => null;
}

internal class PopupExtensionController : ExtensionController
{
    private readonly OverflowWidget _widget;

    public override AWidget Widget => _widget;

    public PopupExtensionController(ImageRepository imageRepository, string title, string message)
    {
        // Semi-transparent black backdrop with alpha 89 of 255, placed first so that everything
        // else is listed above it.
        var border = new BorderWidget
        {
            FillColor = (0, 0, 0, 89)
        };
        var popup = new BorderWidget
        {
            FillColor = (255, 255, 255),
            Radius = 6,
        };
        var titleWidget = new TextWidget()
        {
            Text = title,
            TextColor = (82, 190, 255),
            Font = imageRepository.Bold,
            Constraints = { Height = 30 },
        };
        var messageWidget = new TextWidget()
        {
            Text = message,
            Multiline = true,
            Constraints = { Height = 44 },
        };
        var contentWidget = new VerticalStackWidget()
        {
            Padding = 12,
            Spacing = 6,
            Widgets = (titleWidget, messageWidget),
        };
        var closeImage = new ImageWidget()
        {
            Image = imageRepository.GetImage("close_dialog_cross.png"),
            Constraints = { Top = 12, Right = 12, Size = (30, 30) },
        };
        // The white rounded card is listed before the text stack and the close image so that both
        // sit on top of it.
        var popupContent = new OverflowWidget()
        {
            Constraints = { LeftRight = 15, Top = 215, Height = contentWidget.Height },
            Widgets = (popup, contentWidget, closeImage),
        };

        // The click lambda reads _widget only when it runs, which is after this assignment has
        // finished. Nothing in this class makes the overlay visible again once it is hidden.
        _widget = new OverflowWidget()
        {
            Widgets = (border, popupContent),
            Gestures = { new SimpleClickGesture(() => _widget.Visible = false) }
        };
    }
}
