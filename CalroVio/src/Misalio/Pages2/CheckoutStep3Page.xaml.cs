/*
 * Keeps the page's padding matched to the platform insets while it is visible, and routes
 * back-button presses through PageUtils.
 */
using Utils;

namespace Misalio.Pages2;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class CheckoutStep3Page : global::Microsoft.Maui.Controls.ContentPage
{
	private readonly global::Services.IPlatformInfo _platformInfo;
	/// <summary>
	/// Assigning a new subscription disposes the previous one, so repeated OnAppearing calls never
	/// stack callbacks.
	/// </summary>
	private readonly global::System.Reactive.Disposables.SerialDisposable _insets = new global::System.Reactive.Disposables.SerialDisposable();

	public CheckoutStep3Page(global::Services.IPlatformInfo platformInfo)
	{
		_platformInfo = platformInfo;
		InitializeComponent();

		// Disposed straight away, so padding is set only if the callback runs during this call.
		_platformInfo.SubscribeInsets(p =>
		{
			this.Padding = p;
		}).Dispose();
	}

	/// <inheritdoc/>
	protected override void OnAppearing()
	{
		_insets.Disposable = _platformInfo.SubscribeInsets(p =>
		{
			this.Padding = p;
		});
	}

	/// <inheritdoc/>
	protected override void OnDisappearing()
	{
		// Null disposes the current subscription, stopping padding updates while hidden.
		_insets.Disposable = null;
	}

	/// <inheritdoc/>
	protected override bool OnBackButtonPressed()
	{
		// Passes the base handler so the helper can invoke it.
		return PageUtils.OnBackButtonPressed(this, () => base.OnBackButtonPressed());
	}
}
