/*
 * Hosts a barcode scanner in a popup page that binds to itself, and hands one scanned text back to
 * CallbackEvent subscribers. When the result command fires, it clears both scanning flags, then on
 * the main thread reads Result.Text, raises the event and pops the page. OnClose raises the event
 * with an empty string instead.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

namespace landavex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomScannerPage : PopupPage
	{
		/// <summary>
		/// This is read only when the command's main-thread work runs, so it must be set by then.
		/// </summary>
		public Result Result { get; set; }
		private string _code;
		private bool _isScanning = true;
		private bool _isAnalyzing = true;
		public bool IsScanning
		{
			get
			{
				return _isScanning;
			}
			set
			{
				_isScanning = value;
				OnPropertyChanged(nameof(IsScanning));
			}
		}
		public bool IsAnalyzing
		{
			get
			{
				return _isAnalyzing;
			}
			set
			{
				_isAnalyzing = value;
				OnPropertyChanged(nameof(IsAnalyzing));
			}
		}
		public Command QRScanResultCommand
		{
			get
			{
				// Each get builds a new Command.
				return new Command(() =>
				{
					IsAnalyzing = false;
					IsScanning = false;
					Device.BeginInvokeOnMainThread(async () =>
					{
						_code = Result.Text;
						CallbackEvent?.Invoke(this, _code);
						Close();
					});
				});
			}
		}

		/// <summary>
		/// Handlers receive the scanned text, or string.Empty after OnClose.
		/// </summary>
		public event EventHandler<object> CallbackEvent;
		public CustomScannerPage()
		{
			InitializeComponent();
			this.BindingContext = this;
			scanner.Options = getScannerOptions(true);
		}

		public MobileBarcodeScanningOptions getScannerOptions(bool useFrontCamera = true)
		{
			return new MobileBarcodeScanningOptions()
			{
				AutoRotate = true,
				UseNativeScanning = true,
				UseFrontCameraIfAvailable = useFrontCamera,
				TryHarder = true,
				TryInverted = true,
			};
		}

		public void OnSwitchCamera(object sender, EventArgs e)
		{

		}

		public void OnClose(object sender, EventArgs e)
		{
			IsScanning = false;
			IsAnalyzing = false;
			CallbackEvent?.Invoke(this, string.Empty);
			Close();
		}

		public async void Close()
		{
			// The pop is not animated, and because the method is async void, callers cannot await
			// it.
			await Navigation.PopPopupAsync(false);
		}
	}
}
