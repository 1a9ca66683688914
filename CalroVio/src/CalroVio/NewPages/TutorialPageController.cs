/*
 * Runs the intro tutorial page and sends analytics events to the tracker for each page change,
 * Next, Skip and Get started. Skip and Get started both end the page with a close result, which
 * completes RunAsync. Those two actions are set in RunAsync because they need its state.
 */
using System.Threading.Tasks;
using Misalio;
using static Misalio.Storyboards.MainStoryboardTemplate2;

namespace CalroVio.NewPages
{
  internal class TutorialPageController : DefaultPageControllerBase
  {
    public override DefaultPageWidgetBase Page => _page;
    
    private readonly TrackerComponent _tracker;
    private readonly TutorialPageWidget _page;

    public TutorialPageController(ImageRepository imageRepository, TrackerComponent tracker)
    {
      _tracker = tracker;
      
      _page = new TutorialPageWidget(imageRepository);
      _page.PageIndex.Subscribe(OnPageChanged);
      _page.NextAction = () => tracker.TrackEvent("IntroNextButtonPressed");
    }

    private void OnPageChanged(int index)
    {
      // PageIndex is 0-based, so the first page is reported as IntroPage_1.
      _tracker.TrackEvent($"IntroPage_{index + 1}");
    }

    public async Task RunAsync(TutorialState state)
    {
      _page.SkipAction = () =>
      {
        _tracker.TrackEvent("IntroSkipButtonPressed");
        state.CompleteWithClose();
      };
      _page.GetStartedAction = () =>
      {
        _tracker.TrackEvent("IntroGetStartedButtonPressed");
        state.CompleteWithClose();
      };
      await state.GetResult();
    }
  }
}
