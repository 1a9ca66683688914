/*
 * Keeps Padding matched to platform insets while the page is visible, holding at most one live
 * subscription, and hands back presses to a shared helper.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Services;
using Utils;

namespace Misalio.Pages2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutStep1Page : ContentPage
    {
        private readonly IPlatformInfo _platformInfo;
        private readonly System.Reactive.Disposables.SerialDisposable _insets = new();

        public CheckoutStep1Page(IPlatformInfo platformInfo)
        {
            _platformInfo = platformInfo;
            InitializeComponent();
            
            // Disposed at once, so only callbacks made during this call can set Padding.
            _platformInfo.SubscribeInsets(p => Padding = p).Dispose();
        }

        protected override void OnAppearing()
        {
            // Assigning disposes the previous subscription, so repeated appearances never stack.
            _insets.Disposable = _platformInfo.SubscribeInsets(p => Padding = p);
        }

        protected override void OnDisappearing()
        {
            // Null disposes the current subscription, so Padding stops following insets.
            _insets.Disposable = null;
        }

        protected override bool OnBackButtonPressed() 
            => PageUtils.OnBackButtonPressed(this, base.OnBackButtonPressed);
    }
}
