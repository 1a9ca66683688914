/*
 * Drives a short "book added" toast through three string properties and a change callback. Show
 * fills the properties, announces each one by name through the callback, and clears them back to
 * null 2.5 seconds later. A newer Show call takes a fresh token from NewCts, and a token check
 * follows each await so a stale call stops before it touches the properties.
 */
using Misalio.Core.Services;
using Utils;

namespace Misalio
{
    public class AddedBookToastController
    {
        private readonly Action<string> _raiseChanged;
        private CancellationTokenSource _toastCts;

        public string AddedBookToastTitle { get; private set; }
        public string AddedBookToastUrl { get; private set; }
        public string AddedBookToastPrice { get; private set; }

        private DateTime _toastTime = DateTime.MinValue;

        public AddedBookToastController(Action<string> raiseChanged)
        {
            _raiseChanged = raiseChanged;
            AddedBookToastTitle = null;
            AddedBookToastUrl = null;
            AddedBookToastPrice = null;
        }

        public async Task Show(BookDescription desc, double price)
        {
            var token = Utils.Tasks.NewCts(ref _toastCts).Token;

            _toastTime = DateTime.Now;

            // The image is fetched before any text is published, so the toast appears together
            // with its picture; a slow fetch delays the whole toast.
            await ImageUtils.WarmImageCacheByUrlAsync(desc.ImageUrl);

            if (token.IsCancellationRequested)
            {
                return;
            }

            AddedBookToastTitle = desc.Title ?? "-";
            AddedBookToastUrl = desc.ImageUrl;
            // A price of 12.5 becomes "$12.50", and a null title is shown as "-".
            AddedBookToastPrice = $"${price:0.00}";
            _raiseChanged(nameof(AddedBookToastUrl));
            _raiseChanged(nameof(AddedBookToastPrice));
            _raiseChanged(nameof(AddedBookToastTitle));
                
            await Task.Delay(2500);

            if (token.IsCancellationRequested)
            {
                return;
            }

            AddedBookToastTitle = null;
            AddedBookToastUrl = null;
            AddedBookToastPrice = null;
            _raiseChanged(nameof(AddedBookToastTitle));
            _raiseChanged(nameof(AddedBookToastUrl));
            _raiseChanged(nameof(AddedBookToastPrice));
        }
    }
}
