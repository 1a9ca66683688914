/*
 * Gives pages shared loading and no-internet overlays, an alert popup and keyboard detection.
 * Controllers drive a page through its Loading and NoInternet flags, either around an internet
 * check or for as long as a returned handle is kept. When platform info is given, the page infers
 * the keyboard state from its own height.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Misalio;
using Misalio.Model;
using Services;
using Utils;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    class DefaultPageControllerBase
    {
        public virtual DefaultPageWidgetBase Page { get; }

        public virtual bool HardwareClose() => true;

        /// <summary>
        /// Loading stays true when the action runs, so the action must clear it. The one-frame wait
        /// lets the spinner render before the check.
        /// </summary>
        public async void WithCheckInternet(Action action)
        {
            Page.Loading = true;
            await Tasks.NextFrame();

            if (await MisalioApi.CheckInternet())
            {
                action();
            }
            else
            {
                Page.NoInternet = true;
                Page.Loading = false;
            }

        }
        
        /// <summary>
        /// Captures Page up front so disposal resets the same page even if Page later changes.
        /// Until disposal, online status keeps NoInternet updated.
        /// </summary>
        public IDisposable LoadingUsing()
        {
            var page = Page;
            page.Loading = true;

            var onlineSubscription = Misalio.Misalio.Model.Requests.InternetStatusMonitor.Online.Subscribe(online => page.NoInternet = !online);

            return new Subscription(() =>
            {
                page.Loading = false;
                onlineSubscription.Dispose();
            });
        }
    }

    class DefaultPageWidgetBase: OverflowWidget
    {
        protected readonly NoInternetWidget? _noInternet;
        protected readonly LoadingWidget? _loading;
        protected readonly AlertPopupWidget? _alert;
        
        private readonly IPlatformInfo? _platformInfo;
        private CancellationTokenSource? _keyboardCts;

        
        public virtual bool Loading
        {
            get => _loading!.Visible;
            set => _loading!.Visible = value;
        }

        public virtual bool NoInternet
        {
            get => _noInternet!.Visible;
            set => _noInternet!.Visible = value;
        }

        public DefaultPageWidgetBase(
            ImageRepository imageRepository, IPlatformInfo? platformInfo = null
        )
        {
            _platformInfo = platformInfo;
            
            _loading = new LoadingWidget();
            _noInternet = new NoInternetWidget(imageRepository);
            _alert = new AlertPopupWidget();
            
            if (platformInfo != null)
                SizeValue.Subscribe(OnSizeChanged);
        }

        /// <summary>
        /// The page counts as keyboard-free above 85% of screen height; for example, on an 800
        /// screen the threshold is 680, so 700 means hidden and 400 means shown. Each change
        /// reports immediately with complete=false, then again with complete=true after 100 ms.
        /// </summary>
        async void OnSizeChanged(Vector2 size)
        {
            // A zero dimension means the page has not been laid out yet.
            if (size.X == 0 || size.Y == 0)
                return;

            var h = _platformInfo!.ScreenHeight * 0.85;
            if (size.Y > h)
            {
                OnKeyboardHide(false);
            }
            else
            {
                OnKeyboardShow(false);
            }

            var token = Cts.NewCts(ref _keyboardCts).Token;

            await Task.Delay(100);

            // If the token is cancelled during the delay, the final complete=true call is skipped.
            if (token.IsCancellationRequested)
                return;

            if (size.Y > h)
            {
                OnKeyboardHide(true);
            }
            else
            {
                OnKeyboardShow(true);
            }
        }
        
        /// <summary>
        /// Subclasses override either overload; by default, both the early and the complete call
        /// reach the parameterless hook.
        /// </summary>
        protected virtual void OnKeyboardShow(bool complete)
        {
            OnKeyboardShow();
        }
        
        protected virtual void OnKeyboardHide(bool complete)
        {
            OnKeyboardHide();
        }
        
        protected virtual void OnKeyboardShow()
        {
        }

        protected virtual void OnKeyboardHide()
        {
        }

        internal void DisplayAlert(string title, string message, string button)
        {
            _alert!.DisplayAlert(message, button);
        }
    }
}
