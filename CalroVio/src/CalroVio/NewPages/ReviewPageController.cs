/*
 * Runs the standalone review page until the user dismisses it. RunAsync attaches actions to the
 * page's ReviewWidget and waits on a TaskCompletionSource, which Not now always completes and
 * Submit completes only when OnSubmit accepts the star count.
 */
using System;
using System.Threading.Tasks;

namespace CalroVio.NewPages
{
  internal class ReviewPageController : DefaultPageControllerBase
  {
    public override DefaultPageWidgetBase Page => _page;
    
    private readonly Misalio.ReviewFeatureController _review;
    private readonly ReviewPageWidget _page;

    public ReviewPageController(Misalio.ReviewFeatureController review, ImageRepository imageRepository)
    {
      _review = review;
      _page = new ReviewPageWidget(imageRepository);
    }

    internal async Task RunAsync(Action completeWithNotNow, Action completeWithStarsGood, Action completeWithStarsBad)
    {
      var completion = new TaskCompletionSource();
      _page.ReviewWidget.NotNowAction = () =>
      {
        _review.OnNotNow();
        completeWithNotNow();
        // TrySetResult rather than SetResult, so a second press after completion is ignored
        // instead of throwing.
        completion.TrySetResult();
      };
      _page.ReviewWidget.SubmitAction = () =>
      {
        if (_review.OnSubmit(_page.ReviewWidget.StarCount, completeWithStarsGood, completeWithStarsBad))
          completion.TrySetResult();
      };
      await completion.Task;
    }
  }
}
