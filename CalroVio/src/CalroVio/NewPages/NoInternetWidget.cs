/*
 * Full-screen overlay telling the user that there is no internet connection. It starts hidden, and
 * its OK button hides it again. A white background covers the content beneath it. A vertical grid
 * holds a stack with the image, title, explanation and button, placed between two empty text
 * widgets.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
  internal class NoInternetWidget : OverflowWidget
  {
    public NoInternetWidget(ImageRepository imageRepository)
    {
      Visible = false;
      
      var background = new BorderWidget
      {
        FillColor = (255, 255, 255)
      };
      var noInternetImage = new ImageWidget
      {
        Image = imageRepository.GetImage("no_internet.png"),
        ImageAlignment = ImageAlignment.CenterVertical,
        Constraints =
        {
          Size = (150, 150),
          Bottom = 10
        }
      };
      var errorText = new TextWidget
      {
        Multiline = true,
        Text = "No internet\nconnection available",
        TextColor = (51, 51, 51),
        FontSize = 20,
        Font = imageRepository.OpenSans600,
        Constraints =
        {
          Size = (300, 55)
        }
      };
      var text = new TextWidget
      {
        Text = "Your device is not connected to the internet, please make sure your connection is working.",
        TextColor = (102, 102, 102, 255),
        Multiline = true,
        FontSize = 16,
        Constraints =
        {
          LeftRight = 15
        }
      }.AutoWrap();
      var okButton = new ButtonWidget
      {
        Text = "OK",
        TextColor = (255, 255, 255),
        BorderFillColor = ImageRepository.ColorBlueMain,
        BorderRadius = 6,
        Constraints =
        {
          Size = (300, 48)
        },
        ClickAction = () => Visible = false
      };
      // UseActualHeight sizes the stack to its own content of image, title, explanation and
      // button, with 20 units between them.
      var noInternetStack = new VerticalStackWidget
      {
        Widgets = (noInternetImage, errorText, text, okButton),
        Spacing = 20,
        Constraints =
        {
          UseActualHeight = true
        }
      };
      // The two empty text widgets fill the grid cells above and below the stack.
      var noInternetLayout = new VerticalGridWidget
      {
        Widgets = (
          new TextWidget(), 
          noInternetStack,
          new TextWidget())
      };
      Widgets = (background, noInternetLayout);
      
      Gestures.Add(new SimpleClickGesture(null));
    }
  }
}
