/*
 * Page whose only content is a ReviewWidget, exposed so ReviewPageController can attach its
 * actions.
 */
using Widgets.Core;

namespace CalroVio.NewPages
{
  internal class ReviewPageWidget : DefaultPageWidgetBase
  {
    public readonly ReviewWidget ReviewWidget;
    
    public ReviewPageWidget(ImageRepository imageRepository) : base(imageRepository)
    {
      ReviewWidget = new ReviewWidget(imageRepository);
      Widgets = ReviewWidget;
    }
  }
}
