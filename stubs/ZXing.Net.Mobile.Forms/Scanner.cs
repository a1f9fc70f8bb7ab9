// Stand-in for the ZXing.Net.Mobile.Forms package (not served here). The camera is a device: the
// host hands the text of a badge to RaiseScanResult, which, while scanning and analysing, sets
// Result and runs ScanResultCommand as the real view does when it decodes a frame.
using System.Windows.Input;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty IsAnalyzingProperty =
            BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);

        public static readonly BindableProperty ResultProperty =
            BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView), null);

        public static readonly BindableProperty ScanResultCommandProperty =
            BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView), null);

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public bool IsAnalyzing
        {
            get => (bool)GetValue(IsAnalyzingProperty);
            set => SetValue(IsAnalyzingProperty, value);
        }

        public Result Result
        {
            get => (Result)GetValue(ResultProperty);
            set => SetValue(ResultProperty, value);
        }

        public ICommand ScanResultCommand
        {
            get => (ICommand)GetValue(ScanResultCommandProperty);
            set => SetValue(ScanResultCommandProperty, value);
        }

        /// <summary>
        /// Only stored here; the real view applies these options to the camera scanner.
        /// </summary>
        public MobileBarcodeScanningOptions Options { get; set; }

        public void RaiseScanResult(Result result)
        {
            if (!IsScanning || !IsAnalyzing)
            {
                return;
            }
            Result = result;
            if (ScanResultCommand?.CanExecute(result) == true)
            {
                ScanResultCommand.Execute(result);
            }
        }
    }

    /// <summary>
    /// These are plain properties, so they cannot be bound; in the real overlay they are bindable
    /// and drawn over the camera.
    /// </summary>
    public class ZXingDefaultOverlay : Grid
    {
        public string TopText { get; set; }

        public string BottomText { get; set; }

        public bool ShowFlashButton { get; set; }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool AutoRotate { get; set; }

        public bool UseNativeScanning { get; set; }

        public bool UseFrontCameraIfAvailable { get; set; }

        public bool TryHarder { get; set; }

        public bool TryInverted { get; set; }
    }
}
