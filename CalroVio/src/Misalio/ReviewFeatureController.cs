/*
 * Decides when to auto-show a rating prompt and records the user's answer. Timestamps and flags
 * live in the shared Cfg, so they carry across runs. AllowReview must be called first to set the
 * enable time. After that, TryAutoShow stays false for a short delay, and again for a longer
 * cool-down after "not now". Submitting a rating marks the review as done, which blocks every
 * later auto-show.
 */
namespace Misalio
{
    public class ReviewFeatureController
    {
        readonly Cfg _cfg;
        readonly TrackerComponent _tracker;

        public ReviewFeatureController(Cfg cfg, TrackerComponent tracker)
        {
            _cfg = cfg;
            _tracker = tracker;
        }

        public void AllowReview()
        {
            // Any call restarts the delay, because the enable time is overwritten each time.
            _cfg.ReviewEnabledTimestamp = Cfg.CurrentTimestamp;
        }

        public bool TryAutoShow()
        {
            if (_cfg.IsReviewed) return false;              // if reviewed - do not show
            if (_cfg.ReviewEnabledTimestamp == 0) return false; // if not allowed - do not show
            // 5 * 60 = 300, which is five minutes when counted in seconds. Enabled at 1000, the
            // prompt can show from 1300.
            if (Cfg.CurrentTimestamp < _cfg.ReviewEnabledTimestamp + 5 * 60) return false; // if too early - do not show, good for show on popup on checkout page
            // 31 * 24 * 60 * 60 = 2,678,400, which is 31 days in seconds. A value of 0 means "not
            // now" was never pressed, so the check is skipped.
            if (_cfg.LastNotNowTimestamp != 0 && Cfg.CurrentTimestamp < _cfg.LastNotNowTimestamp + 31 * 24 * 60 * 60) return false; // don't show too often
            return true;
        }

        internal void OnGood(int starCount)
        {
            _tracker.TrackEvent("RatePressed", "rate", starCount);
            _cfg.IsReviewed = true;
        }
        /// <summary>
        /// Same effects as OnGood: both track the star count and set IsReviewed.
        /// </summary>
        internal void OnBad(int starCount)
        {
            _tracker.TrackEvent("RatePressed", "rate", starCount);
            _cfg.IsReviewed = true;
        }

        /// <summary>
        /// Ratings 1–4 take the bad path and 5 takes the good path. The event is tracked and the
        /// flag saved before the callback runs. Any other count, such as 0, 6 or a negative,
        /// changes nothing and returns false.
        /// </summary>
        internal bool OnSubmit(int starCount, Action onGood, Action onBad)
        {
            switch (starCount)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    OnBad(starCount);
                    onBad.Invoke();
                    return true;
                case 5:
                    OnGood(starCount);
                    onGood.Invoke();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Stores both the current run number and the time. Only the time is read by TryAutoShow
        /// here.
        /// </summary>
        internal void OnNotNow()
        {
            _tracker.TrackEvent("NotNowPressed");
            _cfg.LastNotNowRunNumber = _cfg.RunNumber;
            _cfg.LastNotNowTimestamp = Cfg.CurrentTimestamp;
        }
    }
}
