namespace Misalio.Pages2
{
	[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public partial class RegistrationLogin2Page : global::Microsoft.Maui.Controls.ContentPage
	{
		
		#nullable enable
		private readonly global::Services.IPlatformInfo _platformInfo;
		private readonly global::System.Reactive.Disposables.SerialDisposable _insets = new global::System.Reactive.Disposables.SerialDisposable();
		#nullable disable
		
		public RegistrationLogin2Page(global::Services.IPlatformInfo platformInfo)
		{
			_platformInfo = platformInfo;
			InitializeComponent();
			global::Utils.PlatformInfoExtension.SubscribeInsets(_platformInfo, p => Padding = p)
				.Dispose();
		}

		protected override void OnAppearing()
		{
			_insets.Disposable = global::Utils.PlatformInfoExtension.SubscribeInsets(_platformInfo, p => Padding = p);
		}
		
		protected override void OnDisappearing()
		{
			_insets.Disposable = null;
		}
		
		protected override bool OnBackButtonPressed() => global::Utils.PageUtils.OnBackButtonPressed(this, base.OnBackButtonPressed);
	}
}
