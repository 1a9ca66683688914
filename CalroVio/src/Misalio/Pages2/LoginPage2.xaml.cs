/*
 * Keeps the page padding in step with platform insets while the page is shown, subscribing on
 * appearing and releasing on disappearing; the back button goes to a shared helper.
 */
using Services;
using Utils;
using System.Reactive.Disposables;
using Microsoft.Maui.Controls.Xaml;

namespace Misalio.Pages2;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LoginPage2 : ContentPage
{
	private readonly IPlatformInfo _platformInfo;
	private readonly SerialDisposable _insets = new();

	public LoginPage2(IPlatformInfo platformInfo)
	{
		_platformInfo = platformInfo;
		InitializeComponent();
		_platformInfo.SubscribeInsets(p => Padding = p).Dispose();
    }


	protected override void OnAppearing()
	{
        // Assigning disposes any earlier subscription, so repeated appearances never stack
        // handlers.
        _insets.Disposable = _platformInfo.SubscribeInsets(p => Padding = p);
    }


	protected override void OnDisappearing()
	{
        // Setting null disposes the current subscription.
        _insets.Disposable = null;
    }


    protected override bool OnBackButtonPressed() => PageUtils.OnBackButtonPressed(this, base.OnBackButtonPressed);

}
