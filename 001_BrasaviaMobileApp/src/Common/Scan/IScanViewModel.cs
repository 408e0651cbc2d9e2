/*
 * Scan screen contract: the target barcode type, a weakly held validation function for scanned
 * text, the scan area size, a settable camera update callback and a refresh command.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;

namespace Brasavia.Mobile.App.Common.Scan
{
    public interface IScanViewModel
    {
        BarCodeType ScanBarCode { get; }

        WeakFunc<string, bool> Validation { get; }

        int ScanAreaWidth { get; }

        int ScanAreaHeight { get; }

        System.Action<bool> UpdateCamera { get; set; }

        RelayCommand<object> Refresh { get; }
    }
}
