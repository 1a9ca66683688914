/*
 * Shows the review prompt as an extension of another page, but only when
 * ReviewFeatureController.TryAutoShow() returns true. Otherwise the constructor returns early
 * without creating the widget, and Widget stays null.
 */
using System;

namespace CalroVio.NewPages
{
  internal class ReviewExtensionController : ExtensionController
  {
    public override Widgets.Core.AWidget Widget => _widget;
    
    private readonly Action _completeWithReviewGood;
    private readonly Action _completeWithReviewBad;
    private readonly ReviewWidget _widget;

    public ReviewExtensionController(ImageRepository imageRepository, Misalio.ReviewFeatureController controller, Action completeWithReviewGood, Action completeWithReviewBad)
    {
      _completeWithReviewGood = completeWithReviewGood;
      _completeWithReviewBad = completeWithReviewBad;

      if (controller.TryAutoShow() == false) return;
      
      _widget = new ReviewWidget(imageRepository)
      {
        NotNowAction = () =>
        {
          _widget.Visible = false;
          controller.OnNotNow();
        },
        SubmitAction = () =>
        {
          // SubmitAction only runs after a star is chosen, because ReviewWidget wires Submit on
          // the first star click; the prompt hides only when OnSubmit returns true.
          if (controller.OnSubmit(_widget.StarCount, _completeWithReviewGood, _completeWithReviewBad))
            _widget.Visible = false;
        }
      };
    }
  }
}
